// Replacement for the maker's tuning metadata (Sims3.Metadata.Tuning: TunablePropertiesCollection,
// TunablePropertiesWrapper, SimpleTunablePropDesc): a script class's [Tunable] fields, packed to bytes and
// shown as expandable, editable rows in the property grid.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace Sims3.Metadata.Tuning
{
    /// <summary>
    /// The tunable fields of a script class (fields carrying an attribute named Tunable) with their values:
    /// the field's value in the class, or the value read from packed tuning data.
    /// </summary>
    public class TunablePropertiesCollection
    {
        private const BindingFlags kFields = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

        internal List<FieldInfo> mFields = new List<FieldInfo>();
        internal Dictionary<string, object> mValues = new Dictionary<string, object>();

        public TunablePropertiesCollection(Type scriptClass)
        {
            foreach (FieldInfo field in TunableFields(scriptClass))
            {
                mFields.Add(field);
                object value = null;
                try
                {
                    value = field.IsStatic ? field.GetValue(null) : null;
                }
                catch (Exception)
                {
                }
                if (value == null)
                {
                    value = field.FieldType == typeof(string) ? string.Empty
                        : field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null;
                }
                mValues[field.Name] = value;
            }
        }

        public TunablePropertiesCollection(Type scriptClass, byte[] tuningData) : this(scriptClass)
        {
            using (BinaryReader reader = new BinaryReader(new MemoryStream(tuningData)))
            {
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    string name = reader.ReadString();
                    string text = reader.ReadString();
                    FieldInfo field = mFields.Find(f => f.Name == name);
                    if (field != null)
                    {
                        mValues[name] = TypeDescriptor.GetConverter(field.FieldType).ConvertFromInvariantString(text);
                    }
                }
            }
        }

        public static bool HasTunableProperties(Type scriptClass)
        {
            return TunableFields(scriptClass).Count > 0;
        }

        /// <summary>Count, then name and invariant text of each value.</summary>
        public byte[] Pack()
        {
            MemoryStream stream = new MemoryStream();
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(mFields.Count);
                foreach (FieldInfo field in mFields)
                {
                    writer.Write(field.Name);
                    writer.Write(TypeDescriptor.GetConverter(field.FieldType).ConvertToInvariantString(mValues[field.Name]) ?? string.Empty);
                }
            }
            return stream.ToArray();
        }

        private static List<FieldInfo> TunableFields(Type scriptClass)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            foreach (FieldInfo field in scriptClass.GetFields(kFields))
            {
                foreach (object attribute in field.GetCustomAttributes(true))
                {
                    if (attribute.GetType().Name == "TunableAttribute" || attribute.GetType().Name == "Tunable")
                    {
                        fields.Add(field);
                        break;
                    }
                }
            }
            return fields;
        }
    }

    /// <summary>Shows a TunablePropertiesCollection as one expandable property-grid row per tunable field.</summary>
    [TypeConverter(typeof(TunablePropertiesWrapper.Converter))]
    public class TunablePropertiesWrapper
    {
        private TunablePropertiesCollection mTunableProperties;

        public TunablePropertiesWrapper(TunablePropertiesCollection tunableProperties)
        {
            mTunableProperties = tunableProperties;
        }

        public TunablePropertiesCollection TunableProperties
        {
            get { return mTunableProperties; }
        }

        public override string ToString()
        {
            return "(" + mTunableProperties.mFields.Count + ")";
        }

        private class Converter : ExpandableObjectConverter
        {
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                TunablePropertiesWrapper wrapper = (TunablePropertiesWrapper)value;
                List<PropertyDescriptor> props = new List<PropertyDescriptor>();
                foreach (FieldInfo field in wrapper.mTunableProperties.mFields)
                {
                    props.Add(new FieldDesc(field, wrapper, context));
                }
                return new PropertyDescriptorCollection(props.ToArray());
            }
        }

        /// <summary>One tunable value; a change is set back on the owner's property so that it packs it.</summary>
        private class FieldDesc : PropertyDescriptor
        {
            private FieldInfo mField;
            private TunablePropertiesWrapper mWrapper;
            private ITypeDescriptorContext mContext;

            public FieldDesc(FieldInfo field, TunablePropertiesWrapper wrapper, ITypeDescriptorContext context)
                : base(field.Name, new Attribute[0])
            {
                mField = field;
                mWrapper = wrapper;
                mContext = context;
            }

            public override Type ComponentType { get { return typeof(TunablePropertiesWrapper); } }
            public override Type PropertyType { get { return mField.FieldType; } }
            public override bool IsReadOnly { get { return false; } }

            public override object GetValue(object component)
            {
                return mWrapper.mTunableProperties.mValues[mField.Name];
            }

            public override void SetValue(object component, object value)
            {
                mWrapper.mTunableProperties.mValues[mField.Name] = value;
                if (mContext != null && mContext.PropertyDescriptor != null && mContext.Instance != null)
                {
                    mContext.PropertyDescriptor.SetValue(mContext.Instance, mWrapper);
                }
                OnValueChanged(component, EventArgs.Empty);
            }

            public override bool CanResetValue(object component) { return false; }
            public override void ResetValue(object component) { }
            public override bool ShouldSerializeValue(object component) { return false; }
        }
    }

    /// <summary>Descriptor of an object's tunable properties row.</summary>
    public class SimpleTunablePropDesc : SimplePropDesc
    {
        public struct Params
        {
            public string Name;
            public string DisplayName;
            public Attribute[] Attributes;
            public Type ComponentType;
            public Type PropertyType;
            public Type ObjectType;
        }

        private Type mObjectType;

        public SimpleTunablePropDesc(Params p)
            : base(p.Name, p.DisplayName, p.Attributes, p.ComponentType, p.PropertyType)
        {
            mObjectType = p.ObjectType;
        }

        public override string Description
        {
            get { return mObjectType == null ? base.Description : mObjectType.FullName; }
        }
    }
}
