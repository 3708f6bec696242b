using System;
using WorldBuilderCS;
using WorldBuilderCS.Localization;

namespace Sims3.CSHost
{
	/// <summary>
	/// A type converter for lot types
	/// </summary>
	public class LotTypeConverter<T> : LocalizedEnumConverter<T> 
	{
    /// <summary>
    /// Gets the resource string's prefix that we're after.
    /// </summary>
    protected override string Prefix {
        // Must match the prefix of the lot type keys in the localized resource strings.
        get { return "kLotType_"; }
    }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="t"></param>
		public LotTypeConverter(Type t)
      : base(t)
		{
		}
	}


}
