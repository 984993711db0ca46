internal partial class ThisAssembly
{
    public partial class Git
    {
        public const bool IsDirty = false;
        /// <summary>
        /// Holds the value of IsDirty as text.
        /// </summary>
        public const string IsDirtyString = "false";

        public const string Branch = "release-4.3.0-sr1";
        /// <summary>
        /// Commit is the first nine characters of Sha.
        /// </summary>
        public const string Commit = "1ecdf97d2";
        public const string Sha = "1ecdf97d2f6db17e5299914a81c7427a794bba36";
        public const string Commits = "356";
        /// <summary>
        /// Tag and BaseTag both hold the same text as Branch.
        /// </summary>
        public const string Tag = "release-4.3.0-sr1";
        public const string BaseTag = "release-4.3.0-sr1";
    }
}
