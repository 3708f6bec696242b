/*
 * Key/value string pair that XmlSerializer maps to the attributes "key" and "value". The
 * parameterless constructor is needed because XmlSerializer creates instances through it when
 * reading, then fills them through the property setters.
 */
using System.Xml;
using System.Xml.Serialization;

namespace WorldBuilderCS
{
    public class Setting
    {
        private string mKey;
        private string mValue;

        [XmlAttribute("key")]
        public string Key
        {
            get { return mKey; }
            set { mKey = value; }
        }

        [XmlAttribute("value")]
        public string Value
        {
            get { return mValue; }
            set { mValue = value; }
        }

        public Setting()
        {
        }

        public Setting(string key, string value)
        {
            mKey = key;
            mValue = value;
        }
    }
}
