/*
 * Wraps a lot object (the base's mObjMgrWrap, cast to LotWrap) so the editor's property grid and
 * tools can read and change it. Reads and most writes are forwarded to that wrapper, and most
 * writes are dropped silently when TryEdit fails. Moves are not written directly: they are
 * submitted to the main form as CmdMoveLot undo commands that carry the current KeepTerrain flag.
 * The name, address and description are kept locally as LocalizedString objects plus cached keys.
 * The constructor loads them from the wrapper, their setters push keys back, and GetProperties
 * uses the keys to choose between editing an existing string and creating a new key from a world-
 * and lot-based prefix. The residential and commercial subtypes are cached locally, and setting
 * the lot type resets both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;

using Sims3.Metadata;
using Sims3.Metadata.UIComponents;
using Sims3.SimIFace;
using Sims3.Math;

namespace Sims3.CSHost
{
        #region Lot
        /// <summary>
        /// Most members cast mObjMgrWrap to LotWrap and return a default (0, false, an empty string
        /// or Residential) when that wrapper is missing.
        /// </summary>
        [TypeConverter(typeof(LotConverter))]
        public class Lot : ObjectManager
        {
                #region Attributes
                /// <summary>
                /// Local copies of the three localized texts. Each key field holds the last
                /// non-empty key read from or pushed to the wrapper, and GetProperties uses it to
                /// decide whether the grid edits an existing string or creates a new one.
                /// </summary>
                private LocalizedString mLocalizedName = new LocalizedString();
                private string mLocalizedNameKey = String.Empty;
                private LocalizedString mLocalizedAddress = new LocalizedString();
                private string mLocalizedAddressKey = String.Empty;
                private LocalizedString mLocalizedDescription = new LocalizedString();
                private string mLocalizedDescriptionKey = String.Empty;
                /// <summary>
                /// Scratch vector shared by PositionX/Y/Z, RotationDegree's setter and Position.
                /// Each of them refills it through GetPosition right before use, so its contents
                /// only mean something just after that call.
                /// </summary>
                private Vector3 mBuffVector3 = new Vector3();

                /// <summary>
                /// Format strings for new localization keys: {0} is the world file name and {1} is
                /// the lot node name, or the lot Id when there is no node name.
                /// ProcessLocalizedNameProperty may put a SKU prefix and a slash in front.
                /// </summary>
                static string kLotNameKeyPrefix = "World/{0}/LotName:{1}";
                static string kLotAddressKeyPrefix = "World/{0}/LotAddress:{1}";
                static string kLotDescriptionKeyPrefix = "World/{0}/LotDesc:{1}";
                /// <summary>
                /// Preliminary-outline state, set by EnableDrawPreliminaryLot and MovePreliminary
                /// and read only by Outline. mbTestSelf is passed unchanged to OutlineLotTemplate.
                /// </summary>
                private bool mbDrawPreliminaryLot = false;
                private bool mbTestSelf = false;

                private Vector3 mPreliminaryPosition = new Vector3();
                /// <summary>
                /// Kept in degrees; Outline converts it with Geometry.Radians only when drawing.
                /// </summary>
                private float mPreliminaryRotationDegree = 0;

                /// <summary>
                /// Hidden from the grid. Its value goes into every CmdMoveLot that Move submits.
                /// </summary>
                private bool mbKeepTerrain = false;

                /// <summary>
                /// Cached subtypes, seeded from the wrapper in the constructor and then returned by
                /// the getters without asking the wrapper again.
                /// </summary>
                private ResidentialLotSubType mResidentialLotSubType = ResidentialLotSubType.kResidentialUndefined;
                private CommercialLotSubType mCommercialLotSubType = CommercialLotSubType.kCommercialUndefined;
                #endregion

                #region Public Properties
                /// <summary>
                /// Reads and writes the address key. The getter returns LocalizedAddress.StringKey,
                /// and the setter stores the key in mLocalizedAddress and sends it to the wrapper's
                /// address key. GetProperties shows this property only in user world builder mode.
                /// </summary>
                public string LotName
                {
                        get { return LocalizedAddress.StringKey; }
                        set
                        {
                                mLocalizedAddress.StringKey = value;
                                SetLocalizedAddressKey(value);
                        }
                }

                /// <summary>
                /// RefreshProperties.All makes the grid query all properties again after a change,
                /// so GetProperties runs again and can switch from create mode to edit mode once a
                /// key exists.
                /// </summary>
                [RefreshProperties(RefreshProperties.All)]
                public LocalizedString LocalizedName
                {
                        get { return mLocalizedName; }
                        // The new object always replaces the old one. The cached key and the
                        // wrapper change only when the new object has a non-empty key; with an
                        // empty key the previous mLocalizedNameKey stays and still drives
                        // GetProperties.
                        set
                        {
                                mLocalizedName = value;
                                if (!string.IsNullOrEmpty(mLocalizedName.StringKey))
                                {
                                        mLocalizedNameKey = mLocalizedName.StringKey;
                                        SetLocalizedNameKey(mLocalizedNameKey);
                                }
                        }
                }

                [RefreshProperties(RefreshProperties.All)]
                public LocalizedString LocalizedAddress
                {
                        get { return mLocalizedAddress; }
                        // Same rule as LocalizedName: the object is always replaced, but the key
                        // is cached and sent to the wrapper only when it is non-empty.
                        set
                        {
                                mLocalizedAddress = value;
                                if (!string.IsNullOrEmpty(mLocalizedAddress.StringKey))
                                {
                                        mLocalizedAddressKey = mLocalizedAddress.StringKey;
                                        SetLocalizedAddressKey(mLocalizedAddressKey);
                                }
                        }
                }

                [RefreshProperties(RefreshProperties.All)]
                public LocalizedString LocalizedDescription
                {
                        get { return mLocalizedDescription; }
                        // Same rule as LocalizedName, applied to the description key.
                        set
                        {
                                mLocalizedDescription = value;
                                if (!string.IsNullOrEmpty(mLocalizedDescription.StringKey))
                                {
                                        mLocalizedDescriptionKey = mLocalizedDescription.StringKey;
                                        SetLocalizedDescriptionKey(mLocalizedDescriptionKey);
                                }
                        }
                }


                /// <summary>
                /// Get/Set lot type.
                /// In addition, setting the type resets the lot sub types to None value.
                /// </summary>
                public LotType LotType
                {
                        // Asked of the wrapper on every read and defaults to Residential when
                        // there is no LotWrap. The subtype setters call this getter, so they also
                        // check the wrapper each time.
                        get
                        {
                                LotWrap lotWrap = mObjMgrWrap as LotWrap;

                                LotType lotType = LotType.Residential;
                                if (lotWrap != null)
                                {
                                        lotWrap.GetLotType(ref lotType);
                                }
                                return lotType;
                        }
                        // Only after a successful TryEdit is the type sent to the wrapper and both
                        // cached subtypes reset to undefined. This setter does not write the
                        // wrapper's subtypes.
                        set
                        {
                                LotWrap lotWrap = mObjMgrWrap as LotWrap;
                                if (lotWrap != null && TryEdit())
                                {
                                        lotWrap.SetLotType(value);
                                        mResidentialLotSubType = ResidentialLotSubType.kResidentialUndefined;
                                        mCommercialLotSubType = CommercialLotSubType.kCommercialUndefined;
                                }
                        }
                }

                public ResidentialLotSubType ResidentialLotSubType
                {
                        get
                        {
                                return mResidentialLotSubType;
                        }
                        // Ignored unless the lot is currently Residential and the value differs;
                        // on a Commercial lot, for example, assigning any residential subtype does
                        // nothing. The cache changes only inside a successful TryEdit, at the same
                        // moment the wrapper is given the value.
                        set
                        {
                                if (LotType == LotType.Residential && mResidentialLotSubType != value)
                                {
                                        LotWrap lotWrap = mObjMgrWrap as LotWrap;
                                        if (lotWrap != null && TryEdit())
                                        {
                                                mResidentialLotSubType = value;
                                                lotWrap.ResidentialLotSubType = mResidentialLotSubType;
                                        }
                                }
                        }
                }

                public CommercialLotSubType CommercialLotSubType
                {
                        get
                        {
                                return mCommercialLotSubType;
                        }
                        // The same rule as ResidentialLotSubType, for Commercial lots.
                        set
                        {
                                if (LotType == LotType.Commercial && mCommercialLotSubType != value)
                                {
                                        LotWrap lotWrap = mObjMgrWrap as LotWrap;
                                        if (lotWrap != null && TryEdit())
                                        {
                                                mCommercialLotSubType = value;
                                                lotWrap.CommercialLotSubType = mCommercialLotSubType;
                                        }
                                }
                        }
                }

                /// <summary>
                /// Returns the subtype that matches the current lot type as a UInt32. A Commercial
                /// lot gives its cast CommercialLotSubType, and any type other than Residential or
                /// Commercial gives 0.
                /// </summary>
                internal UInt32 LotSubType
                {
                        get
                        {
                                switch (LotType)
                                {
                                        case LotType.Residential:
                                                return (UInt32)ResidentialLotSubType;
                                        case LotType.Commercial:
                                                return (UInt32)CommercialLotSubType;
                                        default:
                                                return 0;
                                }
                        }
                }

                public float AdditionalValue
                {
                        // Falls back to 0 when there is no LotWrap.
                        get
                        {
                                LotWrap lotWrap = mObjMgrWrap as LotWrap;

                                float addtionalValue = 0.0f;
                                if (lotWrap != null)
                                {
                                        lotWrap.GetAdditionalPropertyValue(ref addtionalValue);
                                }
                                return addtionalValue;
                        }
                        // Written only after TryEdit succeeds; otherwise the value is dropped
                        // without notice.
                        set
                        {
                                LotWrap lotWrap = mObjMgrWrap as LotWrap;
                                if (lotWrap != null && TryEdit())
                                {
                                        lotWrap.SetAdditionalPropertyValue(value);
                                }
                        }
                }

                /// <summary>
                /// Same read default and TryEdit rule as AdditionalValue.
                /// </summary>
                public float BeautifulVistaBuf
                {
                        get
                        {
                                LotWrap lotWrap = mObjMgrWrap as LotWrap;

                                float BeautifulVistaBufValue = 0.0f;
                                if (lotWrap != null)
                                {
                                        lotWrap.GetBeautifulVistaBuf(ref BeautifulVistaBufValue);
                                }
                                return BeautifulVistaBufValue;
                        }
                        set
                        {
                                LotWrap lotWrap = mObjMgrWrap as LotWrap;
                                if (lotWrap != null && TryEdit())
                                {
                                        lotWrap.SetBeautifulVistaBuf(value);
                                }
                        }
                }

                [RefreshProperties(RefreshProperties.All), Browsable(false)]
                public bool KeepTerrain
                {
                        get { return mbKeepTerrain; }
                        set { mbKeepTerrain = value; }
                }

                [Category("Placement"), RefreshProperties(RefreshProperties.All)]
                public float PositionX
                {
                        // Each read refills mBuffVector3 from the wrapper. Without a wrapper the
                        // buffer is left as it was, and its previous x is returned.
                        get
                        {
                                GetPosition(ref mBuffVector3);
                                return mBuffVector3.x;
                        }
                        set
                        {
                                // Reads the current position, changes one axis and passes the
                                // result to Move with the current rotation, so the change becomes
                                // an undoable CmdMoveLot. For example, a lot at (10, 0, 20) given
                                // PositionX = 30 submits a move to (30, 0, 20). PositionY and
                                // PositionZ work the same way.
                                GetPosition(ref mBuffVector3);
                                mBuffVector3.x = value;
                                Move(ref mBuffVector3, RotationDegree);
                        }
                }

                /// <summary>
                /// Shown read-only in the grid, but code can still set it through the setter.
                /// </summary>
                [Category("Placement"), RefreshProperties(RefreshProperties.All), ReadOnly(true)]
                public float PositionY
                {
                        get
                        {
                                GetPosition(ref mBuffVector3);
                                return mBuffVector3.y;
                        }
                        set
                        {
                                GetPosition(ref mBuffVector3);
                                mBuffVector3.y = value;
                                Move(ref mBuffVector3, RotationDegree);
                        }
                }

                [Category("Placement"), RefreshProperties(RefreshProperties.All)]
                public float PositionZ
                {
                        get
                        {
                                GetPosition(ref mBuffVector3);
                                return mBuffVector3.z;
                        }
                        set
                        {
                                GetPosition(ref mBuffVector3);
                                mBuffVector3.z = value;
                                Move(ref mBuffVector3, RotationDegree);
                        }
                }

                [Category("Placement"), RefreshProperties(RefreshProperties.All)]
                public float RotationDegree
                {
                        get
                        {
                                // Returns 0 without a wrapper. Otherwise a hard cast is used,
                                // which throws if the wrapper is not a LotWrap, and the wrapper's
                                // rotation is passed through Geometry.Degrees.
                                if (null != mObjMgrWrap)
                                {
                                        LotWrap lotWrap = (LotWrap)mObjMgrWrap;
                                        return Geometry.Degrees(lotWrap.GetRotation());
                                }
                                return 0;
                        }
                        set
                        {
                                // Keeps the current position and submits a move in which only the
                                // rotation changes.
                                GetPosition(ref mBuffVector3);
                                Move(ref mBuffVector3, value);
                        }
                }

                /// <summary>
                /// Read-only in the grid, taken from the wrapper and 0 when there is none; SizeZ
                /// works the same way.
                /// </summary>
                [Category("Placement"), RefreshProperties(RefreshProperties.All)]
                public uint SizeX
                {
                        get
                        {
                                return GetSizeX();
                        }
                }

                [Category("Placement"), RefreshProperties(RefreshProperties.All)]
                public uint SizeZ
                {
                        get
                        {
                                return GetSizeZ();
                        }
                }

                /// <summary>
                /// Hidden from the grid. Returns mBuffVector3 right after refilling it from the
                /// wrapper.
                /// </summary>
                [Browsable(false)]
                public Vector3 Position
                {
                    get
                    {
                        GetPosition(ref mBuffVector3);
                        return mBuffVector3;
                    }
                }
                #endregion

                #region Private Methods
                /// <summary>
                /// Adds the grid descriptor for one localized property to props, or adds nothing,
                /// which hides the property because the caller then skips it. Edit mode needs both
                /// a key and text. Otherwise createNew is set, a key prefix is built from the
                /// format string, and both are passed to WBLocalizedStringDescriptor.
                /// </summary>
                private void ProcessLocalizedNameProperty(PropertyDescriptor pd, ArrayList attribs, List<PropertyDescriptor> props, string stringKey,
                                        LocalizedString localizedString, string stringKeyPrefix)
                {
                        // No localization table is loaded, so the property is left out of the
                        // grid.
                        if (LocalizationDataCache.DataTable == null)
                        {
                                return;
                        }

                        // NOTE: Don't show Lot properties LocalizedName, LocalizedAddress and LocalizedDescription in User World Builder windowed mode
                        if (WorldBuilderCS.WorldBuilderMainForm.IsUserWorldBuilder)
                        {
                                return;
                        }

                        string worldFilename = mWorld.GetWorldFileName();

                        // Create mode applies when there is no key or the object's StringText is
                        // empty; for example, a key with no looked-up text still counts as new.
                        bool createNew = string.IsNullOrEmpty(stringKey) || string.IsNullOrEmpty(localizedString.StringText);
                        string prefix = string.Empty;
                        if (createNew)
                        {
                                // Without a world file name no prefix can be formed. The property
                                // is then shown read-only through a plain SimplePropDesc, without
                                // the localized-string editor.
                                if (string.IsNullOrEmpty(worldFilename))
                                {
                                        attribs.Add(new ReadOnlyAttribute(true));
                                        SimplePropDesc readOnlyPropDesc = new SimplePropDesc(pd.Name, pd.DisplayName, (Attribute[])attribs.ToArray(typeof(Attribute)), pd.ComponentType, pd.PropertyType); // same as base but with additional attributes
                                        props.Add(readOnlyPropDesc);
                                        return;
                                }

                                // The last part of the key uses the lot's node name from the main
                                // form when one exists, and otherwise the string form of Id.
                                string lotNodeName = null;
                                if (WorldBuilderCS.WorldBuilderMainForm.Instance != null)
                                {
                                        lotNodeName = WorldBuilderCS.WorldBuilderMainForm.Instance.GetLotNodeNameGivenId(Id);
                                }

                                if (string.IsNullOrEmpty(lotNodeName))
                                {
                                        lotNodeName = Id.ToString();
                                }

                                // Example with kLotNameKeyPrefix, world file name "Town" and node
                                // name "Lot_5": with no SKU prefix the result is
                                // "World/Town/LotName:Lot_5". With SKU prefix "Sku" the format
                                // first becomes "Sku/World/{0}/LotName:{1}", and the result is
                                // "Sku/World/Town/LotName:Lot_5".
                                string skuPrefix = SKUManager.GetSkuLocalizationPrefix(SKUManager.CurrentSku);

                                if (string.IsNullOrEmpty(skuPrefix))
                                {
                                        prefix = string.Format(stringKeyPrefix, worldFilename, lotNodeName);
                                }
                                else
                                {
                                        string finalStringKeyPrefix = string.Format("{0}/{1}", skuPrefix, stringKeyPrefix);
                                        prefix = string.Format(finalStringKeyPrefix, worldFilename, lotNodeName);
                                }
                        }

                        // Both modes get the localized-string editor added to the property's own
                        // attributes. In edit mode prefix stays empty.
                        attribs.Add(new EditorAttribute(typeof(LocalizedStringUIEditor), typeof(UITypeEditor)));
                        WBLocalizedStringDescriptor.Params buildParams;
                        buildParams.Name = pd.Name;
                        buildParams.DisplayName = pd.DisplayName;
                        buildParams.Attributes = (Attribute[])attribs.ToArray(typeof(Attribute));
                        buildParams.ComponentType = pd.ComponentType;
                        buildParams.PropertyType = pd.PropertyType;
                        buildParams.Prefix = prefix;
                        buildParams.CreateNew = createNew;
                        WBLocalizedStringDescriptor customPropDesc = new WBLocalizedStringDescriptor(buildParams); // same as base but with additional attributes
                        props.Add(customPropDesc);
                }
                #endregion

                #region ICustomTypeDescriptor
                /// <summary>
                /// Rebuilds the lot's property list for the grid in TypeDescriptor order. The three
                /// localized properties go through ProcessLocalizedNameProperty, and LotName and
                /// Status are shown in opposite modes. Subtype and lot-type properties get their
                /// converters, and every other property that is kept becomes a
                /// CAWPropertyDescriptor with a localized display name and category.
                /// </summary>
                internal PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, Attribute[] attributes)
                {
                        // Passing true for noCustomTypeDesc makes TypeDescriptor return the
                        // declared properties without consulting a custom type descriptor.
                        PropertyDescriptorCollection props = TypeDescriptor.GetProperties(this, attributes, true);
                        List<PropertyDescriptor> tmpProps = new List<PropertyDescriptor>();
                        foreach (PropertyDescriptor propDesc in props)
                        {
                                // Working copy of the property's attributes; extra attributes are
                                // added here and not to the original descriptor.
                                ArrayList attribs = new ArrayList(propDesc.Attributes);

                                if (propDesc.Name.CompareTo("LocalizedName") == 0)
                                {
                                        ProcessLocalizedNameProperty(propDesc, attribs, tmpProps, mLocalizedNameKey, mLocalizedName, kLotNameKeyPrefix);
                                        continue;
                                }
                                else if (propDesc.Name.CompareTo("LocalizedAddress") == 0)
                                {
                                        ProcessLocalizedNameProperty(propDesc, attribs, tmpProps, mLocalizedAddressKey, mLocalizedAddress, kLotAddressKeyPrefix);
                                        continue;
                                }
                                else if (propDesc.Name.CompareTo("LocalizedDescription") == 0)
                                {
                                        ProcessLocalizedNameProperty(propDesc, attribs, tmpProps, mLocalizedDescriptionKey, mLocalizedDescription, kLotDescriptionKeyPrefix);
                                        continue;
                                }
                                else if (propDesc.Name.CompareTo("LotName") == 0)
                                {
                                        // LotName is listed only in user world builder mode, and
                                        // Status only outside it.
                                        if (!WorldBuilderCS.WorldBuilderMainForm.IsUserWorldBuilder)
                                        {
                                                continue;
                                        }
                                }
                                else if (propDesc.Name.CompareTo("Status") == 0)
                                {
                                        if (WorldBuilderCS.WorldBuilderMainForm.IsUserWorldBuilder)
                                        {
                                                continue;
                                        }
                                }

                                // Subtype and lot-type properties are matched by property type,
                                // not by name, and get the matching converter attribute.
                                if (propDesc.PropertyType.Equals(typeof(ResidentialLotSubType)))
                                {
                                        attribs.Add(new TypeConverterAttribute(typeof(LotSubTypeConverter<ResidentialLotSubType>)));
                                }
                                else if (propDesc.PropertyType.Equals(typeof(CommercialLotSubType)))
                                {
                                        attribs.Add(new TypeConverterAttribute(typeof(LotSubTypeConverter<CommercialLotSubType>)));
                                }
                                else if (propDesc.PropertyType.Equals(typeof(LotType)))
                                {
                                        attribs.Add(new TypeConverterAttribute(typeof(LotTypeConverter<LotType>)));
                                }

                                // Display name and category are looked up under the "kLot_" prefix
                                // and passed to the CAWPropertyDescriptor with the collected
                                // attributes.
                                string localizedDisplayName = WorldBuilderCS.WorldBuilderUtils.GetLocalizedString("kLot_", propDesc.DisplayName);
                                string localizedCategory = WorldBuilderCS.WorldBuilderUtils.GetLocalizedString("kLot_", propDesc.Category);
                                WorldBuilderCS.CAWPropertyDescriptor customPropDesc = new WorldBuilderCS.CAWPropertyDescriptor(
                                        propDesc.Name, localizedDisplayName, localizedCategory, (Attribute[])attribs.ToArray(typeof(Attribute)),
                                        propDesc.ComponentType, propDesc.PropertyType); // same as base
                                tmpProps.Add(customPropDesc);
                        }


                        return new PropertyDescriptorCollection(tmpProps.ToArray());
                }
                #endregion

                private Lot()
                {

                }
                /// <summary>
                /// Seeds each localized text from the key stored in the wrapper. An empty key
                /// leaves that LocalizedString unchanged, and text is looked up only when the
                /// localization table is already loaded; otherwise the key is set without looked-up
                /// text.
                /// </summary>
                public Lot(LotWrap wrapObject, World worldObj) : base(wrapObject, worldObj)
                {
                        mLocalizedNameKey = GetLocalizedNameKey();
                        if (!string.IsNullOrEmpty(mLocalizedNameKey))
                        {
                                mLocalizedName.StringKey = mLocalizedNameKey;
                                if (LocalizationDataCache.DataTable != null)
                                {
                                        mLocalizedName.StringText = LocalizationDataCache.GetStringByStringKey(mLocalizedNameKey);
                                }
                        }

                        mLocalizedAddressKey = GetLocalizedAddressKey();
                        if (!string.IsNullOrEmpty(mLocalizedAddressKey))
                        {
                                mLocalizedAddress.StringKey = mLocalizedAddressKey;
                                if (LocalizationDataCache.DataTable != null)
                                {
                                        mLocalizedAddress.StringText = LocalizationDataCache.GetStringByStringKey(mLocalizedAddressKey);
                                }
                        }

                        mLocalizedDescriptionKey = GetLocalizedDescriptionKey();
                        if (!string.IsNullOrEmpty(mLocalizedDescriptionKey))
                        {
                                mLocalizedDescription.StringKey = mLocalizedDescriptionKey;
                                if (LocalizationDataCache.DataTable != null)
                                {
                                        mLocalizedDescription.StringText = LocalizationDataCache.GetStringByStringKey(mLocalizedDescriptionKey);
                                }
                        }

                        // Subtypes are read from the wrapper only here; after this the getters
                        // return the cached values.
                        mResidentialLotSubType = wrapObject.ResidentialLotSubType;
                        mCommercialLotSubType = wrapObject.CommercialLotSubType;
                }
                /// <summary>
                /// Requires TryEdit even though this is a read. Returns false and leaves resHeight
                /// unchanged when there is no LotWrap or editing is refused; otherwise returns the
                /// wrapper's result.
                /// </summary>
                public bool TryTerrainHeight(int x, int z, ref float resHeight)
                {
                        if (mObjMgrWrap != null && TryEdit())
                        {
                                LotWrap lotWrap = mObjMgrWrap as LotWrap;
                                if (lotWrap != null)
                                {
                                        return lotWrap.TryTerrainHeight(x, z, ref resHeight);
                                }
                        }
                        return false;
                }
                /// <summary>
                /// Same gate as TryTerrainHeight: false when there is no LotWrap or TryEdit fails,
                /// otherwise the wrapper's result.
                /// </summary>
                public bool SetTerrainHeight(float height, int x, int z)
                {
                        if (mObjMgrWrap != null && TryEdit())
                        {
                                LotWrap lotWrap = mObjMgrWrap as LotWrap;
                                if (lotWrap != null)
                                {
                                        return lotWrap.SetTerrainHeight(height, x, z);
                                }
                        }
                        return false;
                }

                /// <summary>
                /// Also gated by TryEdit, and does nothing when editing is refused.
                /// </summary>
                public void FinalizeTerrainHeightChange()
                {
                        if (mObjMgrWrap != null && TryEdit())
                        {
                                LotWrap lotWrap = mObjMgrWrap as LotWrap;
                                if (lotWrap != null)
                                {
                                        lotWrap.FinalizeTerrainHeightChange();
                                }
                        }
                }

                /// <summary>
                /// Unlike the terrain-height methods, this one does not call TryEdit.
                /// </summary>
                public void UpdateLevelZeroObjectsElevation()
                {
                        if (mObjMgrWrap != null)
                        {
                                (mObjMgrWrap as LotWrap).UpdateLevelZeroObjectsElevation();
                        }
                }

                /// <summary>
                /// False when there is no wrapper or it is not a LotWrap.
                /// </summary>
                public bool ModifiedByBuildMode()
                {
                        if (mObjMgrWrap != null)
                        {
                                LotWrap lotWrap = mObjMgrWrap as LotWrap;
                                if (lotWrap != null)
                                {
                                        return lotWrap.ModifiedByBuildMode();
                                }
                        }
                        return false;
                }

                /// <summary>
                /// Returns 0 without a wrapper; otherwise a hard cast to LotWrap is used, as in
                /// GetSizeZ.
                /// </summary>
                private UInt32 GetSizeX()
                {
                        if (null != mObjMgrWrap)
                        {
                                LotWrap lotWrap = (LotWrap)mObjMgrWrap;
                                return lotWrap.GetSizeX();
                        }
                        return 0;
                }

                private UInt32 GetSizeZ()
                {
                        if (null != mObjMgrWrap)
                        {
                                LotWrap lotWrap = (LotWrap)mObjMgrWrap;
                                return lotWrap.GetSizeZ();
                        }
                        return 0;
                }

                /// <summary>
                /// Static, so it can be called without a lot instance.
                /// </summary>
                public static UInt32 GetMaxSize()
                {
                        return LotWrap.GetMaxSize();
                }

                /// <summary>
                /// Leaves lotPosition unchanged when there is no wrapper; GetCenterPos follows the
                /// same rule.
                /// </summary>
                private void GetPosition(ref Vector3 lotPosition)
                {
                        if (null != mObjMgrWrap)
                        {
                                LotWrap lotWrap = (LotWrap)mObjMgrWrap;
                                lotWrap.GetPosition(ref lotPosition);
                        }
                }

                public void GetCenterPos(ref Vector3 centerPosition)
                {
                        if (null != mObjMgrWrap)
                        {
                                LotWrap lotWrap = (LotWrap)mObjMgrWrap;
                                lotWrap.GetCenterPos(ref centerPosition);
                        }
                }

                /// <summary>
                /// Returns 0 without a wrapper.
                /// </summary>
                public float GetBoundingShereRadius()
                {
                        if (null != mObjMgrWrap)
                        {
                                LotWrap lotWrap = (LotWrap)mObjMgrWrap;
                                return lotWrap.GetBoundingShereRadius();
                        }
                        return 0.0f;
                }

                /// <summary>
                /// Draws the selection outline, and when EnableDrawPreliminaryLot has turned it on,
                /// a template outline at the position and rotation last given to MovePreliminary.
                /// Does nothing unless both the world wrapper and a LotWrap exist.
                /// </summary>
                public void Outline()
                {
                        WorldWrap worldWrap = mWorld.GetWrapObject();
                        LotWrap lotWrap = mObjMgrWrap as LotWrap;
                        if (worldWrap != null && lotWrap != null)
                        {
                                worldWrap.OutlineSelectedLot(lotWrap);

                                if (mbDrawPreliminaryLot)
                                {
                                        worldWrap.OutlineLotTemplate(lotWrap, ref mPreliminaryPosition, Geometry.Radians(mPreliminaryRotationDegree), mbTestSelf);
                                }
                        }
                }

                /// <summary>
                /// Only stores the flags; they take effect the next time Outline runs.
                /// </summary>
                public void EnableDrawPreliminaryLot(bool bEnable, bool bTestSelf)
                {
                        mbDrawPreliminaryLot = bEnable;
                        mbTestSelf = bTestSelf;
                }

                /// <summary>
                /// Turns the test-self flag off.
                /// </summary>
                public void EnableDrawPreliminaryLot(bool bEnable)
                {
                        EnableDrawPreliminaryLot(bEnable, false);
                }

                /// <summary>
                /// Only stores the values. Nothing is moved and no undo command is created, unlike
                /// Move.
                /// </summary>
                public void MovePreliminary(ref Vector3 position, float rotationDegree)
                {
                        mPreliminaryPosition = position;
                        mPreliminaryRotationDegree = rotationDegree;
                }

                /// <summary>
                /// Does not move the lot itself: it submits a CmdMoveLot with this lot, its world,
                /// the target position, the rotation in degrees and the current KeepTerrain flag.
                /// Without a main form instance the call does nothing.
                /// </summary>
                public void Move(ref Vector3 position, float rotationDegree)
                {
                        WorldBuilderCS.WorldBuilderMainForm form = WorldBuilderCS.WorldBuilderMainForm.Instance;
                        if (form != null)
                        {
                                form.SubmitUndoCommand(new CmdMoveLot(this, mWorld, position, rotationDegree, mbKeepTerrain, false));
                        }
                }

                /// <summary>
                /// Copies from sourceLot's wrapper into this lot's wrapper and passes masterLotId
                /// through. There is no TryEdit check here, and nothing happens when mObjMgrWrap or
                /// sourceLot is null.
                /// </summary>
                internal void CopyData(Lot sourceLot, ulong masterLotId)
                {
                        if (mObjMgrWrap != null && sourceLot != null)
                        {
                                LotWrap lotWrap = mObjMgrWrap as LotWrap;
                                lotWrap.CopyData(sourceLot.GetWrapObject(), masterLotId);
                        }
                }

                /// <summary>
                /// False when there is no LotWrap.
                /// </summary>
                internal bool IsOverlapped(HeightMapUpdateRect rect)
                {
                        if (mObjMgrWrap != null)
                        {
                                LotWrap lotWrap = mObjMgrWrap as LotWrap;
                                if (lotWrap != null)
                                {
                                        return lotWrap.IsOverlapped(rect);
                                }
                        }
                        return false;
                }

                internal void ConformEdgesToTerrain()
                {
                        if (mObjMgrWrap != null)
                        {
                                LotWrap lotWrap = mObjMgrWrap as LotWrap;
                                // Both the lot and its world must accept editing. Because of the
                                // && short-circuit, mWorld.TryEdit is attempted only after the
                                // lot's TryEdit succeeds.
                                if (lotWrap != null && TryEdit() && mWorld.TryEdit())
                                {
                                        lotWrap.ConformEdgesToTerrain();
                                }
                        }
                }

                /// <summary>
                /// The three key getters return an empty string without a LotWrap, and the
                /// constructor treats that as no stored key.
                /// </summary>
                private string GetLocalizedNameKey()
                {
                        if (mObjMgrWrap != null)
                        {
                                LotWrap lotWrap = mObjMgrWrap as LotWrap;
                                if (lotWrap != null)
                                {
                                        return lotWrap.GetLocalizedNameKey();
                                }
                        }
                        return string.Empty;
                }

                /// <summary>
                /// The three key setters write to the wrapper only after TryEdit succeeds and
                /// otherwise do nothing.
                /// </summary>
                private void SetLocalizedNameKey(string nameKey)
                {
                        if (mObjMgrWrap != null)
                        {
                                LotWrap lotWrap = mObjMgrWrap as LotWrap;
                                if (lotWrap != null && TryEdit())
                                {
                                        lotWrap.SetLocalizedNameKey(nameKey);
                                }
                        }
                }

                private string GetLocalizedAddressKey()
                {
                        if (mObjMgrWrap != null)
                        {
                                LotWrap lotWrap = mObjMgrWrap as LotWrap;
                                if (lotWrap != null)
                                {
                                        return lotWrap.GetLocalizedAddressKey();
                                }
                        }
                        return string.Empty;
                }

                private void SetLocalizedAddressKey(string nameKey)
                {
                        if (mObjMgrWrap != null)
                        {
                                LotWrap lotWrap = mObjMgrWrap as LotWrap;
                                if (lotWrap != null && TryEdit())
                                {
                                        lotWrap.SetLocalizedAddressKey(nameKey);
                                }
                        }
                }

                private string GetLocalizedDescriptionKey()
                {
                        if (mObjMgrWrap != null)
                        {
                                LotWrap lotWrap = mObjMgrWrap as LotWrap;
                                if (lotWrap != null)
                                {
                                        return lotWrap.GetLocalizedDescriptionKey();
                                }
                        }
                        return string.Empty;
                }

                private void SetLocalizedDescriptionKey(string nameKey)
                {
                        if (mObjMgrWrap != null)
                        {
                                LotWrap lotWrap = mObjMgrWrap as LotWrap;
                                if (lotWrap != null && TryEdit())
                                {
                                        lotWrap.SetLocalizedDescriptionKey(nameKey);
                                }
                        }
                }
        }

        #endregion

}
