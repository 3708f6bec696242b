using System;
using System.Runtime.InteropServices;
using Sims3.CSHost;

namespace WorldBuilderCS
{
    /// <summary>
    /// Native game TextureDatabase class reserves a lot of memory
    /// to hold map texture. Since WorldBuilder does not use map textures
    /// we would like to shrink the memory provided to the TextureDatabase
    /// to free up memory for other purposes.
    /// </summary>
    internal class TextureDatabase : IDisposable
    {
        /// <summary>
        /// This guards against calling Shutdown and Destroy twice, since both Dispose and the
        /// finalizer reach Cleanup.
        /// </summary>
        private bool mDisposed = false;

        //Game c++ library interop calls
        [DllImport("Sims3Common.dll")]
        static extern IntPtr TextureDatabase_Create();

        [DllImport("Sims3Common.dll")]
        static extern void TextureDatabase_Destroy(IntPtr nativeObj);

        /// <summary>
        /// U1 marshals the return as a one-byte bool. The default bool marshaling is a four-byte
        /// BOOL.
        /// </summary>
        [DllImport("Sims3Common.dll")]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool TextureDatabase_Init(IntPtr nativeObj);

        [DllImport("Sims3Common.dll")]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool TextureDatabase_Shutdown(IntPtr nativeObj);

        /// <summary>
        /// The name goes across as an ANSI C string. dataLen is passed apart from the array, so
        /// keep it within data.Length.
        /// </summary>
        [DllImport("Sims3Common.dll")]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool TextureDatabase_Add(IntPtr nativeObj, ResourceKey key, [MarshalAs(UnmanagedType.LPStr), In] string name,
            [MarshalAs(UnmanagedType.LPArray), In] byte[] data, Int32 dataLen);

        [DllImport("Sims3Common.dll")]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool TextureDatabase_Delete(IntPtr nativeObj, ResourceKey key);

        [DllImport("Sims3Common.dll")]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool TextureDatabase_ContainsKey(IntPtr nativeObj, ulong hash);

        IntPtr mNativePtr = IntPtr.Zero;

        /// <summary>
        /// Singleton instance.  We don't use Singleton because IDisposable does
        /// not play well with static initializers.
        /// </summary>
        static TextureDatabase sInstance = new TextureDatabase();

        /// <summary>
        /// Accessor for TextureDatabase singleton object.
        /// </summary>
        public static TextureDatabase Instance
        {
            get { return sInstance; }
        }

        /// <summary>
        /// If WorldBuilder is running in User mode or not
        /// </summary>
        public bool IsUserMode
        {
            get { return WorldBuilderMainForm.IsUserWorldBuilder; }
        }

        /// <summary>
        /// Private constructor
        /// </summary>
        private TextureDatabase()
        {
            // The private constructor runs only for sInstance, so the process holds one native
            // object.
            mNativePtr = TextureDatabase_Create();
        }

        /// <summary>
        /// Dispose unmanaged resources
        /// </summary>
        public void Dispose()
        {
            // Finalization is suppressed after cleanup, so the native object is not shut down and
            // destroyed again later.
            Cleanup(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Release memory.  Managed and unmanaged
        /// </summary>
        /// <param name="disposing"></param>
        private void Cleanup(bool disposing)
        {
            if (!mDisposed)
            {
                // Shutdown comes before Destroy. Its result is ignored, so Destroy runs even if
                // Shutdown fails.
                TextureDatabase_Shutdown(mNativePtr);
                TextureDatabase_Destroy(mNativePtr);
            }
            // This is set outside the check, so later calls do nothing.
            mDisposed = true;
        }

        ~TextureDatabase()
        {
            // This runs only if Dispose was never called.
            Cleanup(false);
        }

        /// <summary>
        /// Add
        /// </summary>
        /// <param name="key"></param>
        /// <param name="name"></param>
        /// <param name="data"></param>
        /// <param name="dataLen"></param>
        public bool Add(ResourceKey key, string name, byte[] data, int dataLen)
        {
            return TextureDatabase_Add(mNativePtr, key, name, data, dataLen);
        }

        /// <summary>
        /// Delete
        /// </summary>
        /// <param name="key"></param>
        public bool Delete(ResourceKey key)
        {
            return TextureDatabase_Delete(mNativePtr, key);
        }

        /// <summary>
        /// Reset
        /// </summary>
        public bool Reset()
        {
            // Reset re-runs native Init on the existing object rather than creating a new one.
            return TextureDatabase_Init(mNativePtr);
        }

        /// <summary>
        /// ContainsKey
        /// </summary>
        public bool ContainsKey(ulong hash)
        {
            return TextureDatabase_ContainsKey(mNativePtr, hash);
        }
    }
}
