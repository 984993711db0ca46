/// <summary>
/// Exposes source-control state and version numbers as compile-time constants, grouped into nested
/// classes so callers read them as paths like ThisAssembly.Git.SemVer.Major.
/// </summary>
class ThisAssembly
{
    public class Git
    {
        /// <summary>
        /// Being const, these values are copied into any consuming assembly when it compiles.
        /// </summary>
        public const bool IsDirty = false;
        /// <summary>
        /// String form of IsDirty; both must be changed together.
        /// </summary>
        public const string IsDirtyString = "false";
        public const string Branch = "release-4.2.0-sr2.3";
        public const string Commit = "ba242431";
        public const string Sha = "ba24243160f3d14f883d87782af5c4e024ef8ff5";
        public const string Commits = "115";
        public const string Tag = "release-4.2.0-sr2.3";
        public const string BaseTag = "release-4.2.0-sr2.3";
        public class BaseVersion
        {
            public const string Major = "4";
            public const string Minor = "2";
            public const string Patch = "0";
        }
        public class SemVer
        {
            public const string Major = "4";
            public const string Minor = "2";
            /// <summary>
            /// Equals Commits (115), unlike BaseVersion.Patch (0).
            /// </summary>
            public const string Patch = "115";
            public const string Label = "";
            public const string DashLabel = "";
            public const string Source = "File";
        }
    }
}
