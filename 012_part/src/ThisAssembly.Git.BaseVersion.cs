internal partial class ThisAssembly
{
    partial class Git
    {
        /// <summary>
        /// Version parts kept as const strings, so callers compile them in as literals.
        /// </summary>
        public class BaseVersion
        {
            public const string Major = "4";
            public const string Minor = "3";
            public const string Patch = "0";
        }
    }
}
