/// <summary>
///  Provides information about the Git repository the assembly was built from.
/// </summary>
internal class ThisAssembly
{
    /// <summary>
    /// Provides access to some Git commit and environment attributes.
    /// </summary>
    public class Git
    {
        /// <summary>
        /// Gets a value indicating whether the repository had uncommitted changes at the time of the build.
        /// </summary>
        public const bool IsDirty = false;

        /// <summary>
        /// The same as <see cref="IsDirty"/> except in string form.
        /// </summary>
        public const string IsDirtyString = "false";

        /// <summary>
        /// Gets the name of the current branch.
        /// </summary>
        public const string Branch = "release-4.3.0-sr2";

        /// <summary>
        /// Gets the Git hash for the current commit.
        /// </summary>
        public const string Commit = "ccd4145e5";

        /// <summary>
        /// The full form of the <see cref="Commit"/> hash.
        /// </summary>
        public const string Sha = "ccd4145e5b791d1b890fb54724bfd75b63dc03bb";

        /// <summary>
        /// Gets the total number of commits in the current line of history.
        /// </summary>
        public const string Commits = "367";

        /// <summary>
        /// Gets the most relevant annotated Git tag if it points to HEAD; otherwise an empty string.
        /// </summary>
        public const string Tag = "release-4.3.0-sr2";

        /// <summary>
        /// Gets the most recent annotated tag reachable in the Git history.
        /// </summary>
        public const string BaseTag = "release-4.3.0-sr2";

        /// <summary>
        /// Semantic versioning information inferred from Git.
        /// </summary>
        public class BaseVersion
        {
            /// <summary>
            /// The major portion of the version.
            /// </summary>
            public const string Major = "4";
            /// <summary>
            /// The minor portion of the version.
            /// </summary>
            public const string Minor = "3";
            /// <summary>
            /// The patch portion of the version.
            /// </summary>
            public const string Patch = "0";
        }

        /// <summary>
        /// Semantic versioning information inferred from Git.
        /// </summary>
        public class SemVer
        {
            /// <summary>
            /// The major portion of the version.
            /// </summary>
            public const string Major = "4";

            /// <summary>
            /// The minor portion of the version.
            /// </summary>
            public const string Minor = "3";

            /// <summary>
            /// The patch portion of the version.
            /// </summary>
            public const string Patch = "367";

            /// <summary>
            /// Gets the SemVer 2.0 pre-release tag for the git HEAD commit.
            /// </summary>
            public const string Label = "";

            /// <summary>
            /// <para>Gets the SemVer 2.0 pre-release tag for the git HEAD commit.</para>
            /// <para>When <see cref="Label"/> exists, this value is the label prefixed with a hyphen.
            /// When <see cref="Label"/> is empty, this value is also empty.</para>
            /// </summary>
            public const string DashLabel = "";

            /// <summary>
            /// Gets the source of the label.
            /// </summary>
            public const string Source = "File";
        }
    }
}
