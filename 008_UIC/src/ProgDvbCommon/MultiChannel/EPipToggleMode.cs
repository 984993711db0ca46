namespace ProgDvbCommon.MultiChannel
{
    /// <summary>
    /// How the PIP action changes the picture-in-picture window.
    /// </summary>
    public enum EPipToggleMode
    {
        /// <summary>
        /// Looks at whether the window is shown and switches it on or off.
        /// </summary>
        CheckOnOffOnly
    }
}
