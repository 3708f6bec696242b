// Replacement for the maker's metadata library (Sims3.Metadata: SimplePropDesc, LocalizedString,
// LocalizationDataCache): property descriptors that read and write a component's property for the property grid.
using System;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using Sims3.LDAL;

namespace Sims3.Metadata
{
    /// <summary>
    /// Describes the property <c>name</c> of <c>componentType</c> under another display name and attribute set
    /// (category, converter, editor, read-only); gets and sets the value through reflection.
    /// </summary>
    public class SimplePropDesc : PropertyDescriptor
    {
        private string mDisplayName;
        private Type mComponentType;
        private Type mPropertyType;

        public SimplePropDesc(string name, string displayName, Attribute[] attributes, Type componentType, Type propertyType)
            : base(name, attributes)
        {
            mDisplayName = displayName;
            mComponentType = componentType;
            mPropertyType = propertyType;
        }

        public override string DisplayName { get { return mDisplayName; } }
        public override Type ComponentType { get { return mComponentType; } }
        public override Type PropertyType { get { return mPropertyType; } }

        public override bool IsReadOnly
        {
            get
            {
                PropertyInfo info = Property;
                return info == null || !info.CanWrite || Attributes.Contains(ReadOnlyAttribute.Yes);
            }
        }

        protected PropertyInfo Property
        {
            get { return mComponentType.GetProperty(Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance); }
        }

        public override object GetValue(object component)
        {
            return Property.GetValue(component, null);
        }

        public override void SetValue(object component, object value)
        {
            Property.SetValue(component, value, null);
            OnValueChanged(component, EventArgs.Empty);
        }

        public override bool CanResetValue(object component) { return false; }
        public override void ResetValue(object component) { }
        public override bool ShouldSerializeValue(object component) { return false; }
    }

    /// <summary>A string key and its text in the current language.</summary>
    public class LocalizedString
    {
        private string mStringKey = string.Empty;
        private string mStringText = string.Empty;

        public string StringKey
        {
            get { return mStringKey; }
            set { mStringKey = value; }
        }

        public string StringText
        {
            get { return mStringText; }
            set { mStringText = value; }
        }

        public override string ToString()
        {
            return mStringText;
        }
    }

    /// <summary>The English strings of the string database, loaded once.</summary>
    public static class LocalizationDataCache
    {
        public const string kLocale = "ENG_US";

        public delegate void LocalizationDataCacheLoadedHandler(StringQueryResult result);

        public static event LocalizationDataCacheLoadedHandler LocalizationDataCacheLoaded;

        private static DataTable sTable;

        /// <summary>The loaded strings (StringKey, Locale, Text); null until Load.</summary>
        public static DataTable DataTable
        {
            get { return sTable; }
        }

        public static void Load()
        {
            StringQueryResult result = new StringQueryResult();
            result.table = StringDataSource.Instance.Table;
            sTable = result.table;
            if (LocalizationDataCacheLoaded != null)
            {
                LocalizationDataCacheLoaded(result);
            }
        }

        public static string GetStringByStringKey(string key)
        {
            return StringDataSource.Instance.GetString(key, kLocale);
        }
    }
}
