internal partial class ThisAssembly
{
    partial class Git
    {
        public class SemVer
        {
            public const string Major = "4";
            public const string Minor = "3";
            /// <summary>
            /// Patch equals Git.Commits (356), not BaseVersion.Patch (0).
            /// </summary>
            public const string Patch = "356";
            /// <summary>
            /// Label and DashLabel are both empty, so no label suffix applies.
            /// </summary>
            public const string Label = "";
            public const string DashLabel = "";
            public const string Source = "File";
        }
    }
}
