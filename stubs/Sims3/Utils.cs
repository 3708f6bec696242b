// Stand-in for the engine runtime's hash helpers (Sims3.Utils, Sims3.CSHost.BinaryUtils):
// the 64-bit FNV-1 hash of the lower-cased name, as resource instance ids use it.
namespace Sims3
{
    public static class Utils
    {
        public static ulong HashString64(string s)
        {
            ulong hash = 0xCBF29CE484222325UL;
            foreach (char c in s.ToLowerInvariant())
            {
                hash *= 0x00000100000001B3UL;
                hash ^= (byte)c;
            }
            return hash;
        }
    }
}

namespace Sims3.CSHost
{
    public static class BinaryUtils
    {
        public static ulong HashName64(string name)
        {
            return Utils.HashString64(name);
        }
    }
}
