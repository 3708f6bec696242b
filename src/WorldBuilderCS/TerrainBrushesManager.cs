/*
 * Keeps the user's terrain brushes (shape, size, opacity, falloff) in one shared instance, keyed
 * by small integer ids, and mirrors them to wbbrush.xml under the main form's BrushFilePath.
 * Adding or deleting a brush rewrites the whole file at once, and Load replaces the in-memory set
 * from that file. Brush reads and writes its own attributes, and the manager wraps each brush in a
 * brush element under a brushesData root.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Windows.Forms;

using WorldBuilderCS.Localization;

namespace WorldBuilderCS
{
    public sealed class TerrainBrushesManager
    {
        private TerrainBrushesManager()
        { }

        private Dictionary<int, Brush> mBrushes = new Dictionary<int, Brush>();
        /// <summary>
        /// Callers get the live dictionary, so edits made through it are not written to the file
        /// until Save runs, as it does inside AddNewBrush and DeleteBrush.
        /// </summary>
        public Dictionary<int, Brush> Brushes { get { return mBrushes; } }

        private const string kBrushFileName = "wbbrush.xml";
        private const string kBrushXmlRootName = "brushesData";
        private const string kBrushXmlElementName = "brush";

        public static TerrainBrushesManager Instance { get { return Nested.instance; } }

        public int AddNewBrush(Brush srcBrush)
        {
            // Takes the lowest free id: with ids 0, 1 and 3 in use the new brush gets 2, so a
            // deleted id is reused.
            int id = 0;
            while (mBrushes.ContainsKey(id))
            {
                id++;
            }
            // Stores a copy, so later changes to srcBrush do not reach the stored brush.
            mBrushes.Add(id, new Brush(srcBrush));

            Save();

            return id;
        }

        public bool DeleteBrush(int brushId)
        {
            if (mBrushes.Remove(brushId))
            {
                Save();
                return true;
            }
            return false;
        }

        public string GetBrushName(int brushId)
        {
            Brush brush;
            if (mBrushes.TryGetValue(brushId, out brush))
            {
                // For size 15, opacity 100 and falloff 100, this yields each localized label
                // followed by its value, with two spaces between the pairs.
                return (Strings.kBrushName_Size + " " + brush.size + "  "
                    + Strings.kBrushName_Opacity + " " + brush.opacity + "  "
                    + Strings.kBrushName_Falloff + " " + brush.fallOff);
            }

            return Strings.kError_PaintTerrain_BrushNameNotFound;
        }

        public Brush GetBrush(int brushId)
        {
            Brush brush;
            // Returns the stored instance, not a copy, or null for an unknown id.
            return mBrushes.TryGetValue(brushId, out brush) ? brush : null;
        }

        public bool Save()
        {
            XmlDocument xmlDoc = new XmlDocument();

            XmlElement brushesElem = xmlDoc.CreateElement(kBrushXmlRootName);
            foreach (KeyValuePair<int, Brush> kv in mBrushes)
            {
                XmlElement brushElem = xmlDoc.CreateElement(kBrushXmlElementName);
                // A brush whose Save reports failure is left out of the file.
                if (kv.Value.Save(ref brushElem))
                {
                    brushesElem.AppendChild(brushElem);
                }
            }
            xmlDoc.AppendChild(brushesElem);

            string brushesFileName = Path.Combine(WorldBuilderMainForm.Instance.BrushFilePath, kBrushFileName);

            try
            {
                xmlDoc.Save(brushesFileName);
            }
            catch (Exception)
            {
                if (MessageBox.Show(Strings.kTerrainBrushes_CouldNotSaveFile + " " + brushesFileName + "\n" +
                    Strings.kTerrainBrushes_CheckSaveDirFile, Strings.kTerrainBrushes_Error, MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) == DialogResult.Retry)
                {
                    // Retry runs Save again from the start and repeats until the write works or
                    // the user cancels.
                    return Save();
                }
                return false;
            }
            return true;
        }

        public bool Load()
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, no external resources that the file refers to are fetched while it
            // loads.
            xmlDoc.XmlResolver = null;

            string brushesFileName = Path.Combine(WorldBuilderMainForm.Instance.BrushFilePath, kBrushFileName);
            try
            {
                if (!File.Exists(brushesFileName))
                {
                    // A missing or unreadable file leaves the current brushes untouched and
                    // returns false.
                    return false;
                }

                xmlDoc.Load(brushesFileName);
            }
            catch
            {
                return false;
            }

			XmlNodeList brushList = xmlDoc.GetElementsByTagName(kBrushXmlElementName);
			if (brushList != null)
			{
				// Brushes are cleared only after the file has parsed, and ids are handed out again
				// from 0 in document order, so they can differ from the ids used before.
				mBrushes.Clear();

				foreach (XmlElement elem in brushList)
				{
					Brush brush = new Brush();

					// A non-numeric attribute makes uint.Parse throw here, outside the try block,
					// after the old brushes have already been cleared.
					if (brush.Load(elem))
					{
						int id = 0;
						while (mBrushes.ContainsKey(id)) id++;

						mBrushes.Add(id, brush);
					}
				}
				return true;
			}

			return true;
		}

        public class Brush
        {
            public enum Shape : uint { kCircle, kSquare }
            /// <summary>
            /// Defaults for any attribute missing from the file: circle, size 15, falloff 100,
            /// opacity 100.
            /// </summary>
            private Shape mShape = Shape.kCircle;
            private uint mSize = 15;
            private uint mFallOff = 100;
            private uint mOpacity = 100;

            public Shape shape { get { return mShape; } set { mShape = value; } }
            public uint size { get { return mSize; } set { mSize = value; } }
            public uint fallOff { get { return mFallOff; } set { mFallOff = value; } }
            public uint opacity { get { return mOpacity; } set { mOpacity = value; } }

            private const string kShapeAttr = "shape";
            private const string kSizeAttr = "size";
            private const string kOpacityAttr = "opacity";
            private const string kFallOffAttr = "falloff";

            public Brush()
            { }

            public Brush(Brush brush)
            {
                mShape = brush.shape;
                mSize = brush.size;
                mOpacity = brush.opacity;
                mFallOff = brush.fallOff;
            }

            public bool Save(ref XmlElement elem)
            {
                if (elem == null)
                {
                    return false;
                }

                // Shape is written as its underlying number, 0 for kCircle and 1 for kSquare.
                elem.SetAttribute(kShapeAttr, ((uint)mShape).ToString());
                elem.SetAttribute(kSizeAttr, mSize.ToString());
                elem.SetAttribute(kOpacityAttr, mOpacity.ToString());
                elem.SetAttribute(kFallOffAttr, mFallOff.ToString());
                return true;
            }

            public bool Load(XmlElement elem)
            {
                if (elem == null)
                {
                    return false;
                }

                string shapeValue = elem.GetAttribute(kShapeAttr);
                if (!string.IsNullOrEmpty(shapeValue))
                {
                    // The cast accepts any uint, including numbers that match no Shape member.
                    mShape = (Shape)uint.Parse(shapeValue);
                }

                string sizeValue = elem.GetAttribute(kSizeAttr);
                if (!string.IsNullOrEmpty(sizeValue))
                {
                    mSize = uint.Parse(sizeValue);
                }

                string opacityValue = elem.GetAttribute(kOpacityAttr);
                if (!string.IsNullOrEmpty(opacityValue))
                {
                    mOpacity = uint.Parse(opacityValue);
                }

                string fallOffValue = elem.GetAttribute(kFallOffAttr);
                if (!string.IsNullOrEmpty(fallOffValue))
                {
                    mFallOff = uint.Parse(fallOffValue);
                }

                return true;
            }
        }

        private class Nested
        {
            static Nested()
            { }
            /// <summary>
            /// Created on first use of Nested; the static constructor keeps the type from being
            /// initialized any earlier.
            /// </summary>
            internal static readonly TerrainBrushesManager instance = new TerrainBrushesManager();
        }
    }
}
