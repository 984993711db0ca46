/// <summary>
/// Exposes Git build details as constants nested under Git, which C# copies into any assembly that
/// reads them at compile time. All values are strings except the IsDirty flag.
/// </summary>
class ThisAssembly
{
    public class Git
    {
        public const bool IsDirty = false;
        /// <summary>
        /// Holds the same value as IsDirty, as text.
        /// </summary>
        public const string IsDirtyString = "false";
        public const string Branch = "release-4.4.0-sr2.1";
        public const string Commit = "6fab98710";
        public const string Sha = "6fab9871017bd08cfecfa426487cd877475b7ecb";
        public const string Commits = "451";
        public const string Tag = "release-4.4.0-sr2.1";
        public const string BaseTag = "release-4.4.0-sr2.1";
        public class BaseVersion
        {
            public const string Major = "4";
            public const string Minor = "4";
            public const string Patch = "0";
        }

        public class SemVer
        {
            public const string Major = "4";
            public const string Minor = "4";
            /// <summary>
            /// Unlike BaseVersion.Patch, this equals Commits, so the patch number here counts
            /// commits.
            /// </summary>
            public const string Patch = "451";
            public const string Label = "";
            public const string DashLabel = "";
            public const string Source = "File";
        }
    }
    public ThisAssembly()
    { }
}
