/// <summary>
/// Holds Git repository details and version numbers as compile-time constants in nested classes, so
/// other code can read them without any runtime lookup.
/// </summary>
internal class ThisAssembly
{
	public class Git
	{
		public const bool IsDirty = false;
		/// <summary>
		/// Text form of IsDirty.
		/// </summary>
		public const string IsDirtyString = "false";
		public const string Branch = "release-4.4.0-rc1.2";
		public const string Commit = "ee1eca51d";
		public const string Sha = "ee1eca51d57a985c2783f110598be3bbf5b5544f";
		public const string Commits = "398";
		public const string Tag = "release-4.4.0-rc1.2";
		public const string BaseTag = "release-4.4.0-rc1.2";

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
			/// Matches Commits ("398") rather than BaseVersion.Patch ("0").
			/// </summary>
			public const string Patch = "398";
			public const string Label = "";
			/// <summary>
			/// Empty because Label is empty.
			/// </summary>
			public const string DashLabel = "";
			public const string Source = "File";
		}
	}
}
