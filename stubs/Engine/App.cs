// Stand-in for the engine host's application layer (Sims3.CSHost.App, SharedInitialization, ConfigRegistry,
// SKUManager, ContentManager): the installed game is the folder WORLDBUILDER_GAME_DIR names (default: Game beside
// the exe), holding Game_Win32.exe, WorldBuilderVersion.txt and GameData/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Sims3.CSHost
{
    public static class App
    {
        public const string kGameDirVariable = "WORLDBUILDER_GAME_DIR";
        public const string kGameExeName = "Game_Win32.exe";
        public const string kVersionFileName = "WorldBuilderVersion.txt";
        public const string kGameUserDataDir = "WorldBuilderGame";
        private const int kWorldBuilderCompatibilityVersion = 1;

        private static IntPtr sCanvasHWND = IntPtr.Zero;
        private static int sWidth;
        private static int sHeight;
        private static string sUserDataPath;

        public static string ExePath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); }
        }

        private static string GameDir
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable(kGameDirVariable);
                return string.IsNullOrEmpty(dir) ? Path.Combine(ExePath, "Game") : Path.GetFullPath(dir);
            }
        }

        public static string GetInstalledGameDir()
        {
            return Directory.Exists(GameDir) ? GameDir : null;
        }

        public static bool GameWasInstalled
        {
            get { return GetInstalledGameDir() != null; }
        }

        public static string BaseGameExePathName
        {
            get { return Path.Combine(GameDir, kGameExeName); }
        }

        public static string BaseGameAssetsPath
        {
            get { return Path.Combine(GameDir, "GameData"); }
        }

        public static string AssetsWorldFilesPath
        {
            get { return Path.Combine(BaseGameAssetsPath, "Worlds"); }
        }

        public static string AssetsLocalWorkPath
        {
            get { return Path.Combine(UserDataPath, "LocalWork"); }
        }

        // The game's user data folder under My Documents.
        public static string GetInstalledGameUserDataDir()
        {
            return kGameUserDataDir;
        }

        internal static string UserDataPath
        {
            get
            {
                if (sUserDataPath == null)
                {
                    return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), kGameUserDataDir);
                }
                return sUserDataPath;
            }
        }

        public static int GetWorldBuilderCompatibilityVersion()
        {
            return kWorldBuilderCompatibilityVersion;
        }

        // The version in the game folder's version file; -1 if it is missing or unreadable.
        public static int GetWorldBuilderCompatibilityVersionFromGame(string gameDir)
        {
            int version;
            string path = Path.Combine(gameDir ?? string.Empty, kVersionFileName);
            if (File.Exists(path) && int.TryParse(File.ReadAllText(path).Trim(), out version))
            {
                return version;
            }
            return -1;
        }

        // The render panel's window handle given to InitApp.
        public static IntPtr CanvasHWND
        {
            get { return sCanvasHWND; }
        }

        internal static int InitialWidth
        {
            get { return sWidth; }
        }

        internal static int InitialHeight
        {
            get { return sHeight; }
        }

        public static void SetDefaultAppDomain(AppDomain domain)
        {
        }

        public static bool InitApp(string appName, string userDataRelPath, int width, int height, IntPtr instance, int flags,
                                   IntPtr renderHwnd, bool fullscreen, string configFile, string gameDataPath)
        {
            sCanvasHWND = renderHwnd;
            sWidth = width;
            sHeight = height;
            if (!string.IsNullOrEmpty(gameDataPath))
            {
                sUserDataPath = gameDataPath;
            }
            else if (!string.IsNullOrEmpty(userDataRelPath))
            {
                sUserDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), userDataRelPath);
            }
            return true;
        }

        public static void StartProcessMessages()
        {
            CameraInput.Attach(sCanvasHWND);
        }

        public static void Update(float deltaTime, float animationDeltaTime)
        {
        }

        public static void RenderUI(int left, int top, int right, int bottom)
        {
        }

        public static void PauseGameClock(bool paused)
        {
        }

        public static void BeginProfiling()
        {
        }

        public static void EndProfiling()
        {
        }

        public static void EvictManagedResources()
        {
        }

        public static void PreShutdown()
        {
        }

        public static void Shutdown()
        {
            CameraInput.Attach(IntPtr.Zero);
            sCanvasHWND = IntPtr.Zero;
        }
    }

    // The engine's start-up registrations (image codecs, resource factories): nothing to register here.
    public static class SharedInitialization
    {
        public static void AddGimexSupport()
        {
        }

        public static void RegisterResourceFactories()
        {
        }
    }

    public static class ConfigRegistry
    {
        private static Dictionary<string, int> sValues = new Dictionary<string, int>();

        public static int GetValueAsInt32(string section, string key, int defaultValue)
        {
            int value;
            return sValues.TryGetValue(section + "/" + key, out value) ? value : defaultValue;
        }

        public static void SetValueAsInt32(string section, string key, int value)
        {
            sValues[section + "/" + key] = value;
        }

        public static void Save(string section)
        {
        }
    }

    public static class SKUManager
    {
        private static object sCurrentSku;

        public static object CurrentSku
        {
            get { return sCurrentSku; }
        }

        public static void Initialize(object skuDefinitions, string assetRoot, object currentSku)
        {
            sCurrentSku = currentSku;
        }

        public static string GetSkuLocalizationPrefix(object sku)
        {
            return string.Empty;
        }
    }

    public static class ContentManager
    {
        public const uint kWorldType = 0x0000FADE;
        public const uint kTextType = 0x220557DA;

        // Writes the game content for a packaged world: a package in <user data>/Exports named after the
        // project, holding the world package and its names and descriptions by language.
        public static bool ExportWorld(string packageFile, string nameKey, string projectName, Dictionary<string, string> names,
                                       Dictionary<string, string> descriptions, uint categoryFlags, uint epMode, bool isUserMode)
        {
            if (!File.Exists(packageFile) || string.IsNullOrEmpty(projectName))
            {
                return false;
            }
            string exportDir = Path.Combine(App.UserDataPath, "Exports");
            Directory.CreateDirectory(exportDir);
            Package package = Package.Open(Path.Combine(exportDir, projectName + ".sims3pack"));
            package.Put(new ResourceKey(kWorldType, categoryFlags, Utils.HashString64(projectName)), File.ReadAllBytes(packageFile), Path.GetFileName(packageFile));
            PutStrings(package, "name", names);
            PutStrings(package, "description", descriptions);
            package.Save();
            return true;
        }

        private static void PutStrings(Package package, string kind, Dictionary<string, string> strings)
        {
            foreach (KeyValuePair<string, string> pair in strings)
            {
                string name = kind + ":" + pair.Key;
                package.Put(new ResourceKey(kTextType, 0, Utils.HashString64(name)), Encoding.UTF8.GetBytes(pair.Value ?? string.Empty), name);
            }
        }
    }
}
