namespace WorldBuilderCS
{
    /// <summary>
    /// Win32 show-window commands (the nCmdShow values of user32 ShowWindow).
    /// </summary>
    public enum WindowStates
    {
        /// <summary>
        /// Passed as nCmdShow. It restores a minimized or maximized window to its normal size and
        /// position.
        /// </summary>
        SW_RESTORE = 9,
    }
}
