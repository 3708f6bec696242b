/*
 * Tests for the package command-line tools (add, delete, compact and merge), each run against
 * packages built in a fresh temporary directory. The constructor creates the directory and Dispose
 * deletes it with everything in it, so the tests leave no files behind. MakePackage writes the
 * inputs through the Package API, and each test then reads the results back through the same API.
 * The last test checks that a malformed command line throws PackageToolException, either when the
 * tool is built or when it runs.
 */
using System;
using System.IO;
using System.Text;
using Sims3;
using Sims3.CSHost;
using Xunit;

namespace WorldBuilderCS.Tests
{
    public class PackageToolTests : IDisposable
    {
        private const uint kDdsType = 0xb3759034; // TypeIdOf("x.dds")
        /// <summary>
        /// A random name under the system temp path gives each test instance its own directory.
        /// </summary>
        private readonly string mDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public PackageToolTests()
        {
            Directory.CreateDirectory(mDir);
        }

        public void Dispose()
        {
            Directory.Delete(mDir, true);
        }

        private string PathOf(string name)
        {
            return Path.Combine(mDir, name);
        }

        private static byte[] Bytes(string text)
        {
            return Encoding.ASCII.GetBytes(text);
        }

        /// <summary>
        /// Stores one resource per name under type 0x10, group 0 and the instance equal to its
        /// index, with the data set to the package name followed by the index. For example,
        /// "world.package1" is stored at instance 1. The path is returned for the tools to work on.
        /// </summary>
        private string MakePackage(string name, params string[] resourceNames)
        {
            Package package = Package.Open(PathOf(name));
            for (int i = 0; i < resourceNames.Length; i++)
            {
                package.Put(new ResourceKey(0x10, 0, (ulong)i), Bytes(name + i), resourceNames[i]);
            }
            package.Save();
            return PathOf(name);
        }

        [Fact]
        public void AddPutsTheFileUnderItsKeyOrUnderTheHashOfItsName()
        {
            File.WriteAllText(PathOf("grass.dds"), "grass");
            string package = PathOf("world.package");
            Assert.True(new ToolAdd("add \"" + package + "\" \"0x5:0x1:0xff\" \"" + PathOf("grass.dds") + "\"").Run());
            // With -a there is no key: the expected key has group 0 and the 64-bit hash of the
            // file's base name, which is also stored as the resource name.
            Assert.True(new ToolAdd("add \"" + package + "\" -a \"" + PathOf("grass.dds") + "\"").Run());

            Package result = Package.Open(package);
            Assert.Equal(2, result.Keys.Count);
            Assert.Equal(Bytes("grass"), result.Get(new ResourceKey(kDdsType, 5, 0x1000000ffUL)));
            Assert.Equal("grass", result.GetName(new ResourceKey(kDdsType, 0, Utils.HashString64("grass"))));
        }

        [Fact]
        public void DeleteRemovesTheResourcesOfTheTypeId()
        {
            string file = MakePackage("world.package", "a", "b");
            Package package = Package.Open(file);
            package.Put(new ResourceKey(0x20, 0, 0), Bytes("kept"), "");
            package.Save();

            Assert.True(new ToolDelete("delete \"" + file + "\" 0x10").Run());

            // Both 0x10 resources go and the 0x20 one survives, so the deletion matches on the
            // type alone.
            Assert.Equal(new[] { new ResourceKey(0x20, 0, 0) }, Package.Open(file).Keys);
        }

        [Fact]
        public void CompactDropsTheDeadSpaceAndKeepsTheResources()
        {
            string file = MakePackage("world.package", "a", "b");
            // The 1000-byte body is saved and then overwritten by a 3-byte one, which leaves dead
            // space in the file for compaction to reclaim.
            Package package = Package.Open(file);
            package.Put(new ResourceKey(0x10, 0, 0), new byte[1000], "a");
            package.Save();
            package.Put(new ResourceKey(0x10, 0, 0), Bytes("new"), "a");
            package.Save();
            long before = new FileInfo(file).Length;

            Assert.True(new ToolCompact("compact \"" + file + "\"").Run());

            // The file must shrink by more than the 1000 dead bytes, and both the overwritten and
            // the untouched resources must still read back.
            Assert.True(new FileInfo(file).Length < before - 1000);
            package = Package.Open(file);
            Assert.Equal(Bytes("new"), package.Get(new ResourceKey(0x10, 0, 0)));
            Assert.Equal(Bytes("world.package1"), package.Get(new ResourceKey(0x10, 0, 1)));
        }

        [Fact]
        public void MergeReplacesTheMatchingLayersAndLots()
        {
            string input = MakePackage("saved.world", "layer:Hills", "layer:Sea", "lot:Home1", "lot:Shop", "");
            string output = MakePackage("world.package", "", "", "", "lot:Home1", "lot:Home2", "other");
            Package old = Package.Open(output);
            old.Put(new ResourceKey(0x30, 0, 0), Bytes("old"), "lot:Home1");
            old.Save();

            // The test expects "hill.*" to select layer:Hills. The 0x30 resource named lot:Home1
            // must go, the input's lot:Home1 data must arrive at instance 2, and the output's
            // lot:Home2 must survive, leaving 5 keys in all.
            Assert.True(new ToolMerge("merge \"" + output + "\" \"" + input + "\" \"hill.*\" \"Home\\d\"").Run());

            Package result = Package.Open(output);
            Assert.Equal("layer:Hills", result.GetName(new ResourceKey(0x10, 0, 0)));
            Assert.Equal(Bytes("saved.world2"), result.Get(new ResourceKey(0x10, 0, 2)));
            Assert.Null(result.Get(new ResourceKey(0x30, 0, 0)));
            Assert.Equal("lot:Home2", result.GetName(new ResourceKey(0x10, 0, 4)));
            Assert.Equal(5, result.Keys.Count);
        }

        [Fact]
        public void MalformedCommandsAreRejected()
        {
            Assert.Throws<PackageToolException>(() => new ToolAdd("add \"w.package\" \"0:0:1\""));
            Assert.Throws<PackageToolException>(() => new ToolAdd("add \"w.package\" -a \"0:0:1\" \"grass.dds\""));
            // A key with only two fields is accepted by the constructor and rejected only by Run.
            Assert.Throws<PackageToolException>(() => new ToolAdd("add \"w.package\" \"0:1\" \"grass.dds\"").Run());
            Assert.Throws<PackageToolException>(() => new ToolDelete("delete \"w.package\""));
            Assert.Throws<PackageToolException>(() => new ToolDelete("delete \"w.package\" \"0x10\""));
            Assert.Throws<PackageToolException>(() => new ToolDelete("delete \"w.package\" 0x10 0x20"));
            Assert.Throws<PackageToolException>(() => new ToolCompact("compact w.package"));
            Assert.Throws<PackageToolException>(() => new ToolMerge("merge \"out.package\" \"in.world\" \"Hills\""));
        }
    }
}
