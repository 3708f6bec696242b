using System.Drawing;

using Sims3;
using Sims3.CSHost;

namespace WorldBuilderCS
{
    internal sealed class CmdAddDatabaseObject : BaseGameObjectCreatorCommand
    {
        internal enum KeyType
        {
            kResourceKey,
            kMetadataKey
        };

        internal CmdAddDatabaseObject(ResourceKey key, KeyType keyType, string instanceName, bool groupWithPreviousCommand)
            : base(groupWithPreviousCommand)
        {
            mKey = key;
            mKeyType = keyType;
            mInstanceName = instanceName;
        }

        /// <summary>
        /// Returns false if there is no main form or the created object is not valid.
        /// </summary>
        internal bool CreateGameObject()
        {
            WorldBuilderMainForm app = WorldBuilderMainForm.Instance;
            
            if (app == null)
                return false;
            
            WorldHost.RCSGameObject gameObject = null;

            // A metadata key goes through GameObjectFactory; any other key type creates a
            // simulation object.
            if (mKeyType == KeyType.kMetadataKey)
            {
                Sims3.CSHost.GameObject worldHostGameObject = GameObjectFactory.CreateFromMetadata(mKey);
                gameObject = new WorldBuilderCS.WorldHost.RCSGameObject(worldHostGameObject.ObjectId);
            }
            else
            {
                ulong gameObjectID = SimulationObject.CreateGameObject(mKey);
                gameObject = new WorldBuilderCS.WorldHost.RCSGameObject(gameObjectID);
            }

            // A wrapper is always constructed above, so Valid is the check that decides whether
            // creation went through.
            if (gameObject != null && gameObject.Valid)
            {
                // mGameObject is set only by AddGameObject's out parameter, and it is the object
                // that Undo later removes.
                PointF droppingCoordinates = app.GetDroppingCoordinates();

                AddGameObjectEventArgs addGameObjectEventArgs = new AddGameObjectEventArgs(
                    mKey,                                   // resource key to add
                    gameObject,                             // new object instance
                    PlaceNewObjectTool.eToolSubType.kDataBase,  // argument from db panel 
                    droppingCoordinates.X,                  // where was the mouse clicked (x position)
                    droppingCoordinates.Y,                  // where was the mouse clicked (y position)
                    0)                                      // argument from db panel - variation index
                {
                    InstanceName = mInstanceName
                };

                // This will place the new object - as well as do the correct selection and such things
                return app.AddGameObject(addGameObjectEventArgs, out mGameObject);
            }

            return false;
        }

        ResourceKey mKey;
        KeyType mKeyType;
        string mInstanceName;
    }
}
