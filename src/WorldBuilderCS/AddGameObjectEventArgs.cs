/*
 * Carries the details of a request to place one game object at a horizontal position and level.
 * Each of the three constructors fills a different set of source fields: model, effect and rig
 * file paths; an instance key with a variant and effect name; or an instance key with an existing
 * RCSGameObject. Fields that the chosen constructor does not set keep their defaults, such as null
 * strings, a zero variant or a null object. The values are read-only after construction, except
 * InstanceName.
 */
using System;
using Sims3.CSHost;
using WorldBuilderCS.WorldHost;
using WorldBuilderCS.Localization;

namespace WorldBuilderCS
{
    class AddGameObjectEventArgs : EventArgs
    {
        private ResourceKey mInstanceKey;
        private string mEffectName = null;
        private string mRigFileName = null;
        private string mModelFileName = null;

        private RCSGameObject mGameObject;
        private uint mVariant;
        private PlaceNewObjectTool.eToolSubType mGameObjectType;

        /// <summary>
        /// Only X and Z are stored, and the height is not kept; the vertical placement is given by
        /// Level instead.
        /// </summary>
        private float mPosX, mPosZ;
        private uint mLevel;

        public float PosX
        {
            get { return mPosX; }
        }

        public float PosZ
        {
            get { return mPosZ; }
        }

        public uint Level
        {
            get { return mLevel; }
        }

        internal uint Variant
        {
            get { return mVariant; }
        }

        internal RCSGameObject GameObject
        {
            get { return mGameObject; }
        }
        internal string ModelFileName
        {
            get { return mModelFileName; }
        }

        internal string RigFileName
        {
            get { return mRigFileName; }
        }

        internal string EffectName
        {
            get { return mEffectName; }
        }

        internal ResourceKey InstanceKey
        {
            get { return mInstanceKey; }
        }
        internal PlaceNewObjectTool.eToolSubType GameObjectType
        {
            get { return mGameObjectType; }
        }

        /// <summary>
        /// The name starts as the default from Strings, and the setter ignores null or empty
        /// values, so assigning "" leaves the current name unchanged.
        /// </summary>
        private string mInstanceName = Strings.kGameObjectDefInstanceName;
        internal string InstanceName
        {
            get { return mInstanceName; }
            set 
            {
                if(!string.IsNullOrEmpty(value))
                    mInstanceName = value; 
            }
        }

        /// <summary>
        /// File-path form: the instance key, variant and game object stay at their defaults.
        /// </summary>
        public AddGameObjectEventArgs(
               string modelFilePath, string effectName, string rigFilePath
            , PlaceNewObjectTool.eToolSubType gameObjType, float X, float Z, uint level)
        {
            this.mModelFileName = modelFilePath;
            this.mEffectName = effectName;
            this.mRigFileName = rigFilePath;
            this.mGameObjectType = gameObjType;

            this.mPosX = X;
            this.mPosZ = Z;
            this.mLevel = level;
        }
        /// <summary>
        /// Key and variant form: the model and rig file names stay null and no game object is set.
        /// </summary>
        public AddGameObjectEventArgs(
               ResourceKey instanceKey, uint variant
            , string effectName, PlaceNewObjectTool.eToolSubType gameObjType, float X, float Z, uint level)
        {
            this.mInstanceKey = instanceKey;
            this.mVariant = variant;
            this.mEffectName = effectName;
            this.mGameObjectType = gameObjType;

            this.mPosX = X;
            this.mPosZ = Z;
            this.mLevel = level;
        }
        /// <summary>
        /// Existing-object form: the effect, model and rig names stay null and the variant stays
        /// zero.
        /// </summary>
        public AddGameObjectEventArgs(
               ResourceKey instanceKey, RCSGameObject gameObj
            , PlaceNewObjectTool.eToolSubType gameObjType, float X, float Z, uint level)
        {
            this.mInstanceKey = instanceKey;
            this.mGameObject = gameObj;
            this.mGameObjectType = gameObjType;

            this.mPosX = X;
            this.mPosZ = Z;
            this.mLevel = level;
        }
    }
}
