// The package tool's base (Sims3.PackageTool): the command-string patterns of ToolAdd, ToolDelete,
// ToolCompact and ToolMerge, and the package operations they run on Sims3.CSHost.Package files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Sims3.CSHost;

namespace Sims3
{
    public class PackageToolException : Exception
    {
        public PackageToolException(string message) : base(message)
        {
        }
    }

    public abstract class PackageTool
    {
        // Files, resource keys and name patterns are written in double quotes.
        protected const string kFilePattern = "\"[^\"]*\"";
        // A type id is a hex number such as 0x0A8D6E7C standing on its own outside the quotes.
        protected const string kTypeIdPattern = "(?<!\\S)0x[0-9a-f]{1,8}(?!\\S)(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)";
        /// <summary>
        /// Ignoring case lets "0X" and hex digits A-F match, and makes the "layer:" and "lot:" name
        /// patterns match regardless of case.
        /// </summary>
        protected const RegexOptions kRegexOptions = RegexOptions.IgnoreCase;

        public abstract bool Run();

        protected static string Fixup(string match)
        {
            // Drops the first and last character, the surrounding quotes, so the match must be at
            // least two characters long.
            return match.Substring(1, match.Length - 2);
        }

        // A resource's type id: the 64-bit name hash of its file's extension, folded to 32 bits.
        public static uint TypeIdOf(string file)
        {
            // Only the extension counts, so files with the same extension get the same type id
            // whatever their name or folder.
            ulong hash = Utils.HashString64(Path.GetExtension(file).TrimStart('.'));
            // The two 32-bit halves are XORed together: a hash of 0x0000000100000002 gives type id
            // 1 ^ 2 = 3.
            return (uint)(hash >> 32) ^ (uint)hash;
        }

        // Adds the file under the key "group:instanceHigh:instance" (hex numbers; the instance is
        // instanceHigh << 32 | instance), named after the file.
        public static bool PackageTool_Add(string destination, string resourceKey, string resourceFile)
        {
            string[] parts = resourceKey.Split(':');
            // The key must have exactly three colon-separated parts.
            if (parts.Length != 3)
            {
                throw new PackageToolException("Invalid resource key: " + resourceKey);
            }
            // The group and instanceHigh must fit in 32 bits; the last part may use all 64.
            uint group = (uint)ParseHex(parts[0], uint.MaxValue, resourceKey);
            // "1:2:3" gives instance 0x0000000200000003. Any bits of the last part above 32 are
            // ORed into instanceHigh.
            ulong instance = ParseHex(parts[1], uint.MaxValue, resourceKey) << 32 | ParseHex(parts[2], ulong.MaxValue, resourceKey);
            // This opens the destination directly, without the existence check that OpenExisting
            // makes.
            Package package = Package.Open(destination);
            package.Put(new ResourceKey(TypeIdOf(resourceFile), group, instance), File.ReadAllBytes(resourceFile), Path.GetFileNameWithoutExtension(resourceFile));
            package.Save();
            return true;
        }

        public static bool PackageTool_Delete(string file, string typeId)
        {
            // The type id may be written with or without "0x" and must fit in 32 bits.
            uint type = (uint)ParseHex(typeId, uint.MaxValue, typeId);
            Package package = OpenExisting(file);
            foreach (ResourceKey key in package.Keys)
            {
                if (key.mType == type)
                {
                    package.Remove(key);
                }
            }
            package.Save();
            return true;
        }

        public static bool PackageTool_Compact(string file)
        {
            // A missing file raises PackageToolException before anything is compacted.
            OpenExisting(file).Compact();
            return true;
        }

        // Copies into the output the resources of the input's layers and lots whose names match the
        // patterns (regular expressions matching the whole name). The resources of a layer are named
        // "layer:<name>", those of a lot "lot:<name>"; the output's old resources of those names go.
        public static bool PackageTool_Merge(string outputFile, string inputFile, string layerPattern, string lotPattern)
        {
            Regex layers = NamePattern("layer:", layerPattern);
            Regex lots = NamePattern("lot:", lotPattern);
            Package input = OpenExisting(inputFile);
            Package output = Package.Open(outputFile);
            // Matches are collected first, so the output's old resources can be removed before any
            // new ones arrive.
            List<ResourceKey> keys = new List<ResourceKey>();
            List<string> names = new List<string>();
            foreach (ResourceKey key in input.Keys)
            {
                string name = input.GetName(key);
                if (layers.IsMatch(name) || lots.IsMatch(name))
                {
                    keys.Add(key);
                    names.Add(name);
                }
            }
            foreach (ResourceKey key in output.Keys)
            {
                // Old resources are matched by name, not key, so one with a matching name goes
                // even if its key differs.
                if (names.Contains(output.GetName(key)))
                {
                    output.Remove(key);
                }
            }
            foreach (ResourceKey key in keys)
            {
                // Each resource keeps its key and name from the input.
                output.Put(key, input.Get(key), input.GetName(key));
            }
            output.Save();
            return true;
        }

        private static ulong ParseHex(string text, ulong max, string what)
        {
            ulong value;
            // The "0x" prefix is optional and case-insensitive.
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                text = text.Substring(2);
            }
            // Text that is not hex, text longer than 64 bits, and values above max all raise the
            // same exception.
            if (!ulong.TryParse(text, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value) || value > max)
            {
                throw new PackageToolException("Invalid number in " + what);
            }
            return value;
        }

        private static Package OpenExisting(string file)
        {
            // This gives a PackageToolException naming the file, instead of leaving the missing
            // file to Package.Open.
            if (!File.Exists(file))
            {
                throw new PackageToolException("No such package: " + file);
            }
            return Package.Open(file);
        }

        private static Regex NamePattern(string prefix, string pattern)
        {
            try
            {
                // The group keeps an alternation inside the anchors: "a|b" matches "layer:a" and
                // "layer:b" but not "layer:abc".
                return new Regex("^" + prefix + "(?:" + pattern + ")$", kRegexOptions);
            }
            catch (ArgumentException)
            {
                // Regex reports bad syntax as ArgumentException; it is passed on as
                // PackageToolException with the pattern.
                throw new PackageToolException("Invalid pattern: " + pattern);
            }
        }
    }
}
