    /// <summary>
    /// Holds Git and version details as string and bool constants grouped in nested classes, read
    /// as ThisAssembly.Git.Name; being const, their values are built into any calling code at
    /// compile time.
    /// </summary>
    internal class ThisAssembly
    {
        public class Git
        {
            public const bool IsDirty = false;
            /// <summary>
            /// Gives the same value as IsDirty in text form.
            /// </summary>
            public const string IsDirtyString = "false";
            public const string Branch = "release-4.4.0-sr4.2";
            public const string Commit = "c1bdf538e";
            public const string Sha = "c1bdf538eabedbc27cd61c9bcae673e363b3d6e1";
            /// <summary>
            /// Stored as text, so callers must parse it before doing arithmetic.
            /// </summary>
            public const string Commits = "471";
            public const string Tag = "release-4.4.0-sr4.2";
            public const string BaseTag = "release-4.4.0-sr4.2";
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
                /// Here Patch equals Commits (471), not BaseVersion.Patch (0).
                /// </summary>
                public const string Patch = "471";
                public const string Label = "";
                public const string DashLabel = "";
                public const string Source = "File";
            }
        }
    }
