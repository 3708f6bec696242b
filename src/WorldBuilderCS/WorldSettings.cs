using System.Collections.Generic;

namespace WorldBuilderCS
{
    /// <summary>
    /// Per-world settings (key/value pairs such as the active layer), saved beside the world file.
    /// </summary>
    public class WorldSettings
    {
        /// <summary>
        /// Insertion order is kept; a new key goes at the end.
        /// </summary>
        private List<Setting> mSettings = new List<Setting>();

        public Setting[] Settings
        {
            // A new array each time, but it holds the live Setting objects, so changing their
            // Value changes these settings.
            get { return mSettings.ToArray(); }
            // Null leaves no settings.
            set { mSettings = new List<Setting>(value ?? new Setting[0]); }
        }

        /// The value of a key, or null when the key is not set; setting a value replaces the old one.
        public string this[string key]
        {
            get
            {
                Setting setting = Find(key);
                return setting == null ? null : setting.Value;
            }
            set
            {
                Setting setting = Find(key);
                if (setting == null)
                {
                    mSettings.Add(new Setting(key, value));
                }
                else
                {
                    setting.Value = value;
                }
            }
        }

        public bool ContainsKey(string key)
        {
            return Find(key) != null;
        }

        private Setting Find(string key)
        {
            // Case-sensitive ordinal match; if an array given to Settings repeats a key, the first
            // match wins.
            return mSettings.Find(delegate(Setting s) { return s.Key == key; });
        }
    }
}
