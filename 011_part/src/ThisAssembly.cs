/// <summary>
/// Exposes source-control build facts as compile-time constants, grouped into nested classes so
/// callers read values like ThisAssembly.Git.Sha directly.
/// </summary>
class ThisAssembly
{
	public class Git
	{
		public const bool IsDirty = false;
		/// <summary>
		/// Text form of IsDirty; both must agree.
		/// </summary>
		public const string IsDirtyString = "false";
		public const string Branch = "release-4.8.0-sr2";
		public const string Commit = "54a167945";
		public const string Sha = "54a167945f5be69abd1168c7a16782328ebf5264";
		public const string Commits = "372";
		public const string Tag = "release-4.8.0-sr2";
		public const string BaseTag = "release-4.8.0-sr2";

		public class BaseVersion
		{
			public const string Major = "4";
			public const string Minor = "8";
			public const string Patch = "0";
		}

		public class SemVer
		{
			public const string Major = "4";
			public const string Minor = "8";
			/// <summary>
			/// Patch equals Commits (372), not BaseVersion.Patch (0).
			/// </summary>
			public const string Patch = "372";
			public const string Label = "";
			public const string DashLabel = "";
			public const string Source = "File";
		}
	}
}
