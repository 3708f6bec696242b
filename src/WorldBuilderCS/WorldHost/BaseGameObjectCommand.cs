namespace WorldBuilderCS.WorldHost
{
    abstract class BaseGameObjectCommand : Sims3.Command
    {
        /// <summary>
        /// Stays null when the flag-only constructor is used, until a subclass assigns it.
        /// </summary>
        protected RCSGameObject mGameObject;

        /// <summary>
        /// Constructor for when the rcs object is already instantiated
        /// </summary>
        internal BaseGameObjectCommand(RCSGameObject gameObject, bool groupWithPreviousCommand)
            : base(groupWithPreviousCommand)
        {
            // No null check; the object is stored exactly as given.
            mGameObject = gameObject;
        }

        /// <summary>
        /// Constructor for when we cannot instantiate the rcs object yet
        /// </summary>
        internal BaseGameObjectCommand(bool groupWithPreviousCommand)
            : base(groupWithPreviousCommand)
        {
        }
    }
}
