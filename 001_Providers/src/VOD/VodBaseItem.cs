namespace VOD
{
    /// <summary>
    /// An entry of a video-on-demand listing (film, genre folder ...). The data states tell the UI
    /// whether the short description and the small cover are loaded.
    /// </summary>
    public class VodBaseItem
    {
        public enum EDataState
        {
            None,
            Waiting,
            Ready,
            /// <summary>
            /// Everything the listing gives is loaded (the UI's name for Ready).
            /// </summary>
            Full = Ready
        }

        /// <summary>
        /// Position in the listing of the source.
        /// </summary>
        public int Index;
        public EDataState ShortDescriptionDataState = EDataState.None;
        public EDataState SmallLogoDataState = EDataState.None;
    }
}
