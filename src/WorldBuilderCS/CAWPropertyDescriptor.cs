/*
 * Wraps SimplePropDesc with a category given at construction, which takes precedence over the base
 * category whenever it is set.
 */
using System;

using SimplePropDesc = Sims3.Metadata.SimplePropDesc;

namespace WorldBuilderCS
{
    /// <summary>
    /// Property descriptor used for the CAW File.
    /// </summary>
    public class CAWPropertyDescriptor : SimplePropDesc
    {
        private string mCategory = string.Empty;

        public override string Category 
        { 
            get { 
                // A null or empty category passed to the constructor falls back to the base
                // class's category.
                if (!string.IsNullOrEmpty(mCategory)) { return mCategory; }
 
                return base.Category;
            }
        }

        public CAWPropertyDescriptor(string name, string displayName, string category, Attribute[] attributes, Type componentType, Type propertyType)
            : base(name, displayName, attributes, componentType, propertyType)
        {
            mCategory = category;
        }
    }
}
