/*
 * Wraps an engine GameObject so the world editor can place, outline, clone and tune it through a
 * property grid. The position and rotation setters do not write the transform themselves. They
 * hand old and new values to Move, which submits an undoable move command to the main form unless
 * the manager is a Lot. The preliminary setters write the transform at once and then call
 * UpdateData, which re-syncs road bridge objects with their spline. Tuning is loaded lazily: the
 * script class name leads to a type in the gameplay assemblies, whose tunable values are read from
 * and packed back into the object manager under ObjectId.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.IO;

using Sims3;
using Sims3.CSHost;
using Sims3.SimIFace;
using Sims3.Math;
using Sims3.Metadata;
using Sims3.Metadata.Tuning;
using WorldBuilderCS.Properties;

namespace WorldBuilderCS.WorldHost
{
  [TypeConverter(typeof(RCSGameObjConverter))]
  public class RCSGameObject : IDisposable
  {
    /// <summary>
    /// Outline casts the chosen value to uint and passes it to DrawBoundingBox; new objects start
    /// with kEditableObject.
    /// </summary>
    public enum eColor : uint
    {
      kEditableObject = 0xfff0f0f0,
      kUneditableObject = 0xffff0000,
      kEffectObject = 0xffad03fc
    }


    /// <summary>
    /// Category passed to the warning that LoadScriptClassType logs when no script class name is
    /// available.
    /// </summary>
    private const string kLogCategory = "WBGameObject";
    private static readonly Vector3 kDirX = new Vector3(1.0f, 0.0f, 0.0f);
    private static readonly Vector3 kDirZ = new Vector3(0.0f, 0.0f, 1.0f);

    /// <summary>
    /// Supplies TryEdit and the per-object tuning data, and whether it is a Lot decides if Move
    /// submits anything. It may be null; the Manager setter ignores null, so only Dispose clears
    /// it.
    /// </summary>
    private ObjectManager mObjManager;
    /// <summary>
    /// Null after Dispose or when a constructor was given null; every accessor below checks it and
    /// falls back to a default.
    /// </summary>
    private GameObject mGameObject;
    private string mInstanceName = WorldBuilderCS.Localization.Strings.kGameObjectDefInstanceName;
    private eColor mBoundingBoxColor = eColor.kEditableObject;
    // Tuning
    private string mScriptClassName = string.Empty;
    /// <summary>
    /// Built on the first successful GetTunableProperties call or replaced by SetTunableProperties;
    /// later reads reuse it instead of reloading tuning data.
    /// </summary>
    private TunablePropertiesCollection mTunableProperties;
    /// <summary>
    /// Resolved and cached by LoadScriptClassType, so the gameplay assemblies are searched at most
    /// until a match is found.
    /// </summary>
    private Type mScriptClassType;
    /// <summary>
    /// Starts true and is set false the first time the tuning lookup fails, after which
    /// GetTunableProperties returns null without retrying.
    /// </summary>
    private bool mbHasTunableProperties = true;

    #region (Public) Properties (PositionX, PositionY, PositionZ, RotationX, RotationY, RotationZ, Position, Rotation, BoundingBoxColor, TunableProperties, ScriptClassName, Manager, InstanceName, TransformComponent, Valid, ObjectId, Tag, GameObject, ModelComponent, AnimationComponent, PhysicsComponent, EffectComponent, TreeComponent, SimComponent, ScriptComponent)
    /// <summary>
    /// Reads NaN when there is no transform. Writes go through Move with the current rotation as
    /// both old and new, so only x changes and the change is undoable as a separate command.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("Placement")]
    public float PositionX
    {
      get
      {
        RCSTransformComponent transComp = TransformComponent;
        if (transComp == null)
          return float.NaN;
        return transComp.Position.x;
      }
      set
      {
        RCSTransformComponent transComp = TransformComponent;
        if (transComp != null)
        {
          Vector3 newPosition = transComp.Position;
          newPosition.x = value;
          Vector3 oldRotation = transComp.EulerRotation;
          Move(newPosition, oldRotation, transComp.Position, oldRotation, false);
        }
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Placement")]
    public float PositionY
    {
      get
      {
        RCSTransformComponent transComp = TransformComponent;
        if (transComp == null)
          return float.NaN;
        return transComp.Position.y;
      }
      set
      {
        RCSTransformComponent transComp = TransformComponent;
        if (transComp != null)
        {
          // Same pattern as PositionX, changing only y; y, x and z are kept as copied from the
          // current position.
          Vector3 newPosition = transComp.Position;
          newPosition.y = value;
          Vector3 oldRotation = transComp.EulerRotation;
          Move(newPosition, oldRotation, transComp.Position, oldRotation, false);
        }
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Placement")]
    public float PositionZ
    {
      get
      {
        RCSTransformComponent transComp = TransformComponent;
        if (transComp == null)
          return float.NaN;
        return transComp.Position.z;
      }
      set
      {
        RCSTransformComponent transComp = TransformComponent;
        if (transComp != null)
        {
          Vector3 newPosition = transComp.Position;
          newPosition.z = value;
          Vector3 oldRotation = transComp.EulerRotation;
          Move(newPosition, oldRotation, transComp.Position, oldRotation, false);
        }
      }
    }

    /// <summary>
    /// Shown in degrees but stored in radians, so setting 90 stores Geometry.Radians(90), about
    /// 1.5708. Objects with a tree component ignore writes here and to RotationZ, leaving only
    /// RotationY editable for trees.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("Placement")]
    public float RotationX
    {
      get
      {
        RCSTransformComponent transComp = TransformComponent;
        if (transComp == null)
          return 0.0f;
        return Geometry.Degrees(transComp.EulerRotation.x);
      }
      set
      {
        if (TreeComponent == null)
        {
          RCSTransformComponent transComp = TransformComponent;
          if (transComp != null)
          {
            Vector3 oldPosition = transComp.Position;
            Vector3 oldRotation = transComp.EulerRotation;
            Vector3 newRotation = new Vector3(Geometry.Radians(value), oldRotation.y, oldRotation.z);
            Move(oldPosition, newRotation, oldPosition, oldRotation, false);
          }
        }
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Placement")]
    public float RotationY
    {
      get
      {
        RCSTransformComponent transComp = TransformComponent;
        if (transComp == null)
          return 0.0f;
        return Geometry.Degrees(transComp.EulerRotation.y);
      }
      // Unlike X and Z, the Y rotation has no tree check, so trees can still be turned about this
      // axis.
      set
      {
        RCSTransformComponent transComp = TransformComponent;
        if (transComp != null)
        {
          Vector3 oldPosition = transComp.Position;
          Vector3 oldRotation = transComp.EulerRotation;
          Vector3 newRotation = new Vector3(oldRotation.x, Geometry.Radians(value), oldRotation.z);
          Move(oldPosition, newRotation, oldPosition, oldRotation, false);
        }
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Placement")]
    public float RotationZ
    {
      get
      {
        RCSTransformComponent transComp = TransformComponent;
        if (transComp == null)
          return 0.0f;
        return Geometry.Degrees(transComp.EulerRotation.z);
      }
      set
      {
        if (TreeComponent == null)
        {
          RCSTransformComponent transComp = TransformComponent;
          if (transComp != null)
          {
            Vector3 oldPosition = transComp.Position;
            Vector3 oldRotation = transComp.EulerRotation;
            Vector3 newRotation = new Vector3(oldRotation.x, oldRotation.y, Geometry.Radians(value));
            Move(oldPosition, newRotation, oldPosition, oldRotation, false);
          }
        }
      }
    }

    /// <summary>
    /// Returns the zero vector when there is no transform, whereas PositionX and its siblings
    /// return NaN.
    /// </summary>
    [Browsable(false)]
    public Vector3 Position
    {
      get
      {
        RCSTransformComponent transComp = TransformComponent;
        if (transComp == null)
          return Vector3.gZero;
        return transComp.Position;
      }
    }

    [Browsable(false)]
    public Vector3 Rotation
    {
      get
      {
        RCSTransformComponent transComp = TransformComponent;
        if (transComp == null)
          return Vector3.gZero;
        return transComp.EulerRotation;
      }
    }

    [Browsable(false)]
    public eColor BoundingBoxColor
    {
      get { return mBoundingBoxColor; }
      set { mBoundingBoxColor = value; }
    }

    /// <summary>
    /// The getter may return null when the object has no tunable properties; the setter packs the
    /// values and stores them in the manager.
    /// </summary>
    [Category("Tunable Properties")]
    public TunablePropertiesWrapper TunableProperties
    {
      get { return GetTunableProperties(); }
      set { SetTunableProperties(value); }
    }

    [Browsable(false)]
    public string ScriptClassName
    {
      // Fetched once from the script component and cached as soon as it is non-empty; later reads
      // do not ask the component again.
      get
      {
        if (string.IsNullOrEmpty(mScriptClassName))
        {
          ScriptComponent scriptComp = ScriptComponent;
          if (scriptComp != null)
          {
            mScriptClassName = scriptComp.GetName();
          }
        }
        return mScriptClassName;
      }
      set
      {
        // Null or empty values are ignored, so the name cannot be cleared through this setter.
        if (!string.IsNullOrEmpty(value))
        {
          mScriptClassName = value;
        }
      }
    }

    [Browsable(false)]
    public ObjectManager Manager
    {
      get { return mObjManager; }
      set
      {
        if (value != null)
        {
          mObjManager = value;
        }
      }
    }

    [Browsable(false)]
    public string InstanceName
    {
      get
      {
        // Falls back to the localized default name if the field was ever left empty.
        if (string.IsNullOrEmpty(mInstanceName))
        {
          mInstanceName = Localization.Strings.kGameObjectDefInstanceName;
        }
        return mInstanceName;
      }
      set
      {
        if (!string.IsNullOrEmpty(value))
        {
          mInstanceName = value;
        }
      }
    }

    [Browsable(false)]
    public RCSTransformComponent TransformComponent
    {
      // A new RCSTransformComponent wrapper is created on every read, pointing back at this
      // object; it is null when there is no engine object.
      get
      {
        RCSTransformComponent retComp = null; ;
        TransformComponent transComp = null;
        if (mGameObject != null)
        {
          transComp = mGameObject.TransformComponent;
          retComp = new RCSTransformComponent(transComp, this);
        }
        return retComp;
      }
    }

    [Browsable(false)]
    public bool Valid
    {
      get { return ((mGameObject != null) && mGameObject.Valid); }
    }

    /// <summary>
    /// Returns GameObject.kBadObjectId when there is no engine object; the tuning calls use this id
    /// as their key.
    /// </summary>
    public ulong ObjectId
    {
      get
      {
        if (mGameObject != null)
          return mGameObject.ObjectId;
        return GameObject.kBadObjectId;
      }
    }

    [Browsable(false)]
    public object Tag
    {
      get
      {
        if (mGameObject != null)
          return mGameObject.Tag;
        return null;
      }
      // The assignment is silently dropped when there is no engine object.
      set
      {
        if (mGameObject != null)
          mGameObject.Tag = value;
      }
    }

    [Browsable(false)]
    public GameObject GameObject
    {
      get
      {
        return mGameObject;
      }
    }

    /// <summary>
    /// This and the following component accessors pass through to the engine object and return null
    /// once it is gone.
    /// </summary>
    [Browsable(false)]
    public ModelComponent ModelComponent
    {
      get
      {
        if (mGameObject != null)
          return mGameObject.ModelComponent;
        return null;
      }
    }

    [Browsable(false)]
    public AnimationComponent AnimationComponent
    {
      get
      {
        if (mGameObject != null)
          return mGameObject.AnimationComponent;
        return null;
      }
    }

    [Browsable(false)]
    public PhysicsComponent PhysicsComponent
    {
      get
      {
        if (mGameObject != null)
          return mGameObject.PhysicsComponent;
        return null;
      }
    }

    [Browsable(false)]
    public EffectComponent EffectComponent
    {
      get
      {
        if (mGameObject != null)
          return mGameObject.EffectComponent;
        return null;
      }
    }

    [Browsable(false)]
    public TreeComponent TreeComponent
    {
      get
      {
        if (mGameObject != null)
          return mGameObject.TreeComponent;
        return null;
      }
    }

    [Browsable(false)]
    public SimComponent SimComponent
    {
      get
      {
        if (mGameObject != null)
          return mGameObject.SimComponent;
        return null;
      }
    }

    [Browsable(false)]
    public ScriptComponent ScriptComponent
    {
      get
      {
        if (mGameObject != null)
          return mGameObject.ScriptComponent;
        return null;
      }
    }

    #endregion

    #region Constructors (5)

    /// <summary>
    /// Wraps an existing engine object with no manager, so TryEdit allows editing and Move is not
    /// blocked by a Lot.
    /// </summary>
    public RCSGameObject(GameObject gameObj)
    {
      mGameObject = gameObj;
    }

    public RCSGameObject(GameObject gameObj, ObjectManager objMgr)
      : this(gameObj)
    {
      mObjManager = objMgr;
    }

    /// <summary>
    /// Creates a new engine object from the id; this wrapper's manager stays null.
    /// </summary>
    public RCSGameObject(ulong id)
    {
      mGameObject = new GameObject(id);
    }

    public RCSGameObject(GameObjectSpec spec, uint[] components)
    {
      mGameObject = new GameObject(spec, components);
    }

    public RCSGameObject(ResourceKey modelKey, ResourceKey rigKey)
    {
      mGameObject = new GameObject(modelKey, rigKey);
    }

    #endregion

    #region Methods (16)

    /// <summary>
    /// With no manager, editing is always allowed; otherwise the manager decides.
    /// </summary>
    public bool TryEdit()
    {
      if (mObjManager == null)
        return true;
      return mObjManager.TryEdit();
    }

    /// <summary>
    /// The clone gets a new engine object but no manager or tuning collection. Reading
    /// ScriptClassName here may first query the script component, and an empty instance name is
    /// ignored by the setter, so the clone keeps the default.
    /// </summary>
    public RCSGameObject CreateClone()
    {
      return new RCSGameObject(mGameObject.CreateClone())
      {
        InstanceName = this.mInstanceName,
        ScriptClassName = this.ScriptClassName
      };
    }

    public void PostInit()
    {
      if (mGameObject != null)
        mGameObject.PostInit();
    }

    /// <summary>
    /// Disposes the engine object and clears both references; a second call does nothing, and
    /// afterwards every accessor returns its fallback.
    /// </summary>
    public void Dispose()
    {
      if (mGameObject != null)
        mGameObject.Dispose();
      mGameObject = null;
      mObjManager = null;
    }

    /// <summary>
    /// Prefers the model's box, then the tree's, and otherwise uses a fixed box from (0,0,0) to
    /// (5,5,5). It returns false only when there is no engine object.
    /// </summary>
    public bool GetBoundingBox(out BoundingBox bbox)
    {
      bbox = new BoundingBox();
      if (mGameObject == null)
        return false;

      bool wasSuccessful = false;
      ModelComponent modelComponent = mGameObject.ModelComponent;
      if (modelComponent != null)
      {
        bbox = modelComponent.GetBoundingBox();
        wasSuccessful = true;
      }
      else
      {
        TreeComponent treeComponent = mGameObject.TreeComponent;
        if (treeComponent != null)
        {
          bbox = treeComponent.GetBoundingBox();
          wasSuccessful = true;
        }
        else
        {
          // Make us a standard bounding box (0, 0, 0) to (5, 5, 5)
          bbox.min.Set(0, 0, 0);
          bbox.max.Set(5, 5, 5);
          wasSuccessful = true;
        }
      }
      return wasSuccessful;
    }

    /// <summary>
    /// Draws the box with the object's current transform and the configured color; nothing is drawn
    /// without an engine object or transform.
    /// </summary>
    public void Outline(bool bClamped)
    {
      BoundingBox bbox = new BoundingBox();
      if (GetBoundingBox(out bbox))
      {
        RCSTransformComponent transComp = TransformComponent;
        if (transComp != null)
        {
          Matrix44 transform_object = transComp.Transform;
          GraphicsUtil.DrawBoundingBox(ref bbox, ref transform_object, (uint)mBoundingBoxColor, bClamped);
        }
      }
    }

    /// <summary>
    /// Commands are submitted only when there is no manager or the manager is not a Lot, and only
    /// if the main form exists; otherwise the call has no effect. Both new and previous values
    /// travel in the command, and the grouping flag is passed through unchanged.
    /// </summary>
    public void Move(Vector3 newPosition, Vector3 newRotation,
                     Vector3 prevPosition, Vector3 prevRotation,
                     bool groupWithPreviousCommand)
    {
      if (mObjManager == null || !(mObjManager is Lot))
      {
        WorldBuilderMainForm mainForm = WorldBuilderMainForm.Instance;
        if (mainForm != null)
        {
          mainForm.SubmitUndoCommand(new CmdMoveGameObject(this, newPosition, newRotation, prevPosition, prevRotation, groupWithPreviousCommand));
        }
      }
    }

    /// <summary>
    /// Writes the position straight to the transform without creating an undo command, then lets
    /// UpdateData refresh road bridge state.
    /// </summary>
    public void SetPreliminaryPosition(ref Vector3 newPosition)
    {
      RCSTransformComponent transComp = TransformComponent;
      if (transComp != null)
      {
        transComp.Position = newPosition;
        UpdateData();
      }
    }

    /// <summary>
    /// Only objects flagged as road bridges are affected. Their slot positions are refreshed, then
    /// every port on the bridge's spline that has a connected object is disconnected on the
    /// connected side. Any missing world, terrain, bridge or spline ends the update silently.
    /// </summary>
    public void UpdateData()
    {
      if (mGameObject != null)
      {
        // Assumes the main form instance exists, because it is used here without a null check.
        if (mGameObject.HasCatalogProductTypeFlag(CatalogProductObject.eTypeFlag.RoadBridge))
        {
          World world = WorldBuilderMainForm.Instance.GetCurrentWorld();
          if (world != null)
          {
            WorldTerrain terrain = world.GetTerrain();
            if (terrain != null)
            {
              RoadBridge roadbridge = terrain.GetRoadBridge(mGameObject.ObjectId);
              if (roadbridge != null)
              {
                roadbridge.UpdateSlotPositions();

                RoadObject spline = terrain.GetRoadBridgeSpline(mGameObject.ObjectId);
                if (spline != null)
                {
                  uint numPorts = spline.GetNumPorts();
                  for (uint i = 0; i < numPorts; i++)
                  {
                    RoadObject connObject = spline.GetConnectedObject(i);
                    if (connObject != null)
                    {
                      // The port number belongs to the connected object, so the disconnect happens
                      // on that object rather than on the bridge spline.
                      uint port = spline.GetConnectedPort(i);
                      connObject.Disconnect(port);
                    }
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Raises the caller's vector in place by the tree's vertical offset; non-tree objects leave
    /// pos unchanged.
    /// </summary>
    public void ApplyTreeVerticalOffset(ref Vector3 pos)
    {
      if (TreeComponent != null)
      {
        pos.y += TreeComponent.GetVerticalOffset();
      }
    }

    /// <summary>
    /// Treats newRotation as a relative change, not absolute angles. Each non-zero component
    /// becomes a rotation matrix multiplied on the left of the current transform, in X, then Y,
    /// then Z order; zero components are skipped. Because matrix products depend on order, changing
    /// this order changes the result. For example, (0, 1.5708, 0) applies only a quarter turn about
    /// Y. No undo command is created.
    /// </summary>
    public void SetPreliminaryRotation(ref Vector3 newRotation)
    {
      RCSTransformComponent transComp = TransformComponent;
      if (transComp != null)
      {
        if (newRotation.x != 0.0f)
        {
          Matrix44 rotationX = Matrix44.gIdentity;
          rotationX.SetRotationX(newRotation.x);
          TransformComponent.Transform = rotationX * TransformComponent.Transform;
        }
        if (newRotation.y != 0.0f)
        {
          Matrix44 rotationY = Matrix44.gIdentity;
          rotationY.SetRotationY(newRotation.y);
          TransformComponent.Transform = rotationY * TransformComponent.Transform;
        }
        if (newRotation.z != 0.0f)
        {
          Matrix44 rotationZ = Matrix44.gIdentity;
          rotationZ.SetRotationZ(newRotation.z);
          TransformComponent.Transform = rotationZ * TransformComponent.Transform;
        }
        UpdateData();
      }
    }

    /// <summary>
    /// Unlike SetPreliminaryRotation, this sets absolute Euler angles and then refreshes road
    /// bridge state.
    /// </summary>
    internal void ReplaceEulerRotation(Vector3 newRotation)
    {
      RCSTransformComponent transComp = TransformComponent;
      if (transComp != null)
      {
        transComp.EulerRotation = newRotation;
        UpdateData();
      }
    }

    /// <summary>
    /// Each call returns a fresh wrapper around the cached collection. On the first call it
    /// resolves the script type, then reads tuning bytes from the manager by ObjectId. A null or
    /// empty byte array gives a collection built from the type alone. Once the type cannot be
    /// resolved, the object is marked as having no tunable properties for good.
    /// </summary>
    private TunablePropertiesWrapper GetTunableProperties()
    {
      if (!mbHasTunableProperties)
        return null;

      if (mTunableProperties != null)
      {
        return new TunablePropertiesWrapper(mTunableProperties);
      }
      else if (LoadScriptClassType())
      {
        // A manager is needed here; this line does not check for null.
        byte[] tuningData = mObjManager.GetObjectTuningData(ObjectId);
        if ((tuningData == null) || (tuningData.Length <= 0))
        {
          mTunableProperties = new TunablePropertiesCollection(mScriptClassType);
        }
        else
        {
          mTunableProperties = new TunablePropertiesCollection(mScriptClassType, tuningData);
        }
        return new TunablePropertiesWrapper(mTunableProperties);
      }
      mbHasTunableProperties = false;
      return null;
    }

    /// <summary>
    /// Null wrappers or wrappers without a collection are ignored. Otherwise the given collection
    /// becomes the cached one, and its packed bytes are written to the manager on every call, even
    /// when the same collection is passed again.
    /// </summary>
    private void SetTunableProperties(TunablePropertiesWrapper value)
    {
      if ((value == null) || (value.TunableProperties == null))
        return;
      
      TunablePropertiesCollection coll = value.TunableProperties;
      if (!object.ReferenceEquals(mTunableProperties, coll))
      {
        mTunableProperties = coll;
      }

      byte[] packedData = mTunableProperties.Pack();
      mObjManager.SetObjectTuningData(ObjectId, packedData);
    }

    /// <summary>
    /// Returns the cached type if one is already set. Otherwise it needs a non-empty script class
    /// name, which may itself come from the script component.
    /// </summary>
    private bool LoadScriptClassType()
    {
      if (mScriptClassType != null)
        return true;

      string scriptClassName = ScriptClassName;
      if (string.IsNullOrEmpty(scriptClassName))
      {
        Log.gWarn(kLogCategory, Localization.Strings.kWarn_ScriptClassEmpty, InstanceName);
        mScriptClassType = null;
        return false;
      }
      
      bool wasSuccessful;
      try
      {
        // Each assembly is loaded from the Gameplay folder next to the executable. The name is
        // matched case-insensitively without throwing. A type counts only if it has tunable
        // properties; otherwise the search moves on to the next assembly.
        string[] gameplay_dlls = {"Sims3GameplaySystems.dll", "Sims3GameplayObjects.dll"};
        foreach (string assemblyName in gameplay_dlls)
        {
          string assemblyPath = Path.Combine(App.ExePath, "Gameplay\\" + assemblyName);
          Assembly assembly = Assembly.LoadFrom(assemblyPath);
          mScriptClassType = assembly.GetType(scriptClassName, false, true);

          if ((mScriptClassType != null) && TunablePropertiesCollection.HasTunableProperties(mScriptClassType))
          {
            wasSuccessful = true;
            return wasSuccessful;
          }
        }

        wasSuccessful = false;
      }
      catch (System.Exception)
      {
        // Any failure while loading or searching, such as a missing assembly file, is treated as
        // no tunable properties.
        mScriptClassType = null;
        wasSuccessful = false;
      }
      return wasSuccessful;
    }

    internal PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, Attribute[] attributes)
    {
      // Rebuilds every descriptor with a display name and category looked up under the "kObject_"
      // prefix. Attribute lists are copied so the new descriptors keep the original attributes.
      PropertyDescriptorCollection origColl = TypeDescriptor.GetProperties(this, attributes, true);
      List<PropertyDescriptor> newPropList = new List<PropertyDescriptor>();

      foreach (PropertyDescriptor propDesc in origColl)
      {
        ArrayList attrList = new ArrayList(propDesc.Attributes);
        string newDisplayName = WorldBuilderUtils.GetLocalizedString("kObject_", propDesc.DisplayName);
        string newCategory = WorldBuilderUtils.GetLocalizedString("kObject_", propDesc.Category);

        if (propDesc.Name.CompareTo("TunableProperties") == 0)
        {
          // Display TunableProperties only when it's not sure that the object dosen't have tunable properties
          if (GetTunableProperties() != null)
          {
            SimpleTunablePropDesc.Params param = new SimpleTunablePropDesc.Params();
            param.Name = propDesc.Name;
            param.DisplayName = newDisplayName;
            param.Attributes = (Attribute[])attrList.ToArray(typeof(Attribute));
            param.ComponentType = propDesc.ComponentType;
            param.PropertyType = propDesc.PropertyType;
            param.ObjectType = mScriptClassType;
            SimpleTunablePropDesc tunableProp = new SimpleTunablePropDesc(param);
            newPropList.Add(tunableProp);
          }
        }
        else
        {
          // All other properties keep their name, component type and property type, and gain only
          // the localized display name and category.
          CAWPropertyDescriptor newProp = new CAWPropertyDescriptor(propDesc.Name, newDisplayName, newCategory,
                                                (Attribute[])attrList.ToArray(typeof(Attribute)),
                                                propDesc.ComponentType, propDesc.PropertyType);
          newPropList.Add(newProp);
        }
      }
      return new PropertyDescriptorCollection(newPropList.ToArray());
    }

    #endregion
  }
}
