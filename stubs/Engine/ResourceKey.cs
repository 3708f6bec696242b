// Stand-in for the engine's resource key (Sims3.CSHost.ResourceKey): type, group and instance of a
// resource in a package, with value equality.
namespace Sims3.CSHost
{
    public struct ResourceKey
    {
        public uint mType;
        public uint mGroup;
        public ulong mInstance;

        public ResourceKey(uint type, uint group, ulong instance)
        {
            mType = type;
            mGroup = group;
            mInstance = instance;
        }

        public static ResourceKey Zero
        {
            get { return new ResourceKey(0, 0, 0); }
        }

        public override bool Equals(object obj)
        {
            return obj is ResourceKey && this == (ResourceKey)obj;
        }

        public override int GetHashCode()
        {
            return mType.GetHashCode() ^ mGroup.GetHashCode() ^ mInstance.GetHashCode();
        }

        public static bool operator ==(ResourceKey a, ResourceKey b)
        {
            return a.mType == b.mType && a.mGroup == b.mGroup && a.mInstance == b.mInstance;
        }

        public static bool operator !=(ResourceKey a, ResourceKey b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return string.Format("{0:x8}:{1:x8}:{2:x16}", mType, mGroup, mInstance);
        }
    }
}
