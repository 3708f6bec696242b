/*
 * Converts enum values to and from localized display strings for property editing, with
 * LotSubTypeConverter supplying the prefix used for lookups. The generic base builds two lookup
 * tables lazily on first use, one from each enum member to its localized string and one back
 * again. String conversions go through these tables, and every other conversion falls through to
 * EnumConverter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using WorldBuilderCS;

namespace Sims3.CSHost
{
    public abstract class LocalizedEnumConverter<T> : EnumConverter
    {
        protected abstract string Prefix { get; }

        Dictionary<T, string> mEnumToString;
        Dictionary<string, T> mStringToEnum;
        /// <summary>
        /// Either property calls InitTables when its own table is null, and InitTables fills both
        /// tables, so whichever property is read first builds both.
        /// </summary>
        protected Dictionary<T, string> EnumToString { get { if (mEnumToString == null) { InitTables(); } return mEnumToString; } }
        protected Dictionary<string, T> StringToEnum { get { if (mStringToEnum == null) { InitTables(); } return mStringToEnum; } }

        private void InitTables()
        {
            mEnumToString = new Dictionary<T, string>();
            mStringToEnum = new Dictionary<string, T>();
            Array values = Enum.GetValues(typeof(T));
            for (int i = values.GetLowerBound(0); i <= values.GetUpperBound(0); i++)
            {
                T value = (T)values.GetValue(i);
                string enumString = Enum.GetName(typeof(T), value);
                // Prefix is read here, so a subclass must return its final value before the first
                // conversion.
                string localizedString = WorldBuilderUtils.GetLocalizedString(Prefix, enumString);
                mEnumToString[value] = localizedString;
                // If two members localize to the same string, the later member overwrites the
                // earlier one, so that string converts back to the later value.
                mStringToEnum[localizedString] = value;
            }
        }

        public LocalizedEnumConverter(Type t) : base(t) { }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (!(value is string))
            {
                return base.ConvertFrom(context, culture, value);
            }
            string str = value as string;
            if (StringToEnum.ContainsKey(str))
            {
                return StringToEnum[str];
            }
            // An unknown string yields default(T), the enum's zero value, instead of throwing.
            return default(T);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (!destinationType.Equals(typeof(string)) || !(value is T))
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }
            if (EnumToString.ContainsKey((T)value))
            {
                return EnumToString[(T)value];
            }
            else
            {
                // A value missing from the table, such as an undefined number cast to T, falls
                // back to its ToString text.
                return value.ToString();
            }
        }
    }

    public class LotSubTypeConverter<T> : LocalizedEnumConverter<T>
    {
        protected override string Prefix { get { return "kLotSubType_"; } }

        public LotSubTypeConverter(Type t) : base(t) { }
    }
}
