using System;
using System.ComponentModel;

namespace Sims3.CSHost
{
    /// <summary>
    /// Shows a lot's properties in the property browser as the lot lists them (Lot.GetProperties):
    /// localized names, lot type converters and localized categories.
    /// </summary>
    public class LotConverter : ExpandableObjectConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,
            object value, Attribute[] attributes)
        {
            // Only Lot values are expected here: any other type throws InvalidCastException, and
            // null fails on the call below.
            Lot lotValue = (Lot)value;
            return lotValue.GetProperties(context, attributes);
        }
    }
}
