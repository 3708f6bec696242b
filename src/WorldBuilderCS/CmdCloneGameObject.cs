namespace WorldBuilderCS
{
	using WorldBuilderCS.WorldHost;

	/// <summary>
	/// Creates a clone of existing game object.
	/// </summary>
	internal sealed class CmdCloneGameObject : BaseGameObjectCreatorCommand
	{
		private RCSGameObject mSourceObject = null;										// game object to clone

		/// <summary>
		/// The constructor.
		/// </summary>
		internal CmdCloneGameObject(RCSGameObject sourceGameObject, bool groupWithPreviousCommand)
            : base(groupWithPreviousCommand)
		{
			mSourceObject = sourceGameObject;
		}

		/// <summary>
		/// Creates a clone of the source object and adds it to the main form.
		/// </summary>
		/// <returns>True on success.</returns>
		internal bool CreateGameObjectClone()
		{
			// Returns false without touching the main form when there is no source, cloning fails
			// or no main form exists.
			if (mSourceObject != null)
			{
				mGameObject = mSourceObject.CreateClone();
				if (mGameObject != null)
				{
					WorldBuilderMainForm mainForm = WorldBuilderMainForm.Instance;
					if (mainForm != null)
						return mainForm.AddClonedObject(mGameObject, mSourceObject);
				}
			}
			return false;
		}

		/// <summary>
		/// Returns cloned game object.
		/// </summary>
		internal RCSGameObject GetClonedObject()
		{
			// The clone is kept here even when the main form rejected it.
			return mGameObject;
		}
	}

}
