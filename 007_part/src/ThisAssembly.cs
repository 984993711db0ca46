// ReSharper disable All

class ThisAssembly
{
	public class Git
	{
		public const bool IsDirty = false;
		/// <summary>
		/// Text form of IsDirty, kept in step with the bool above.
		/// </summary>
		public const string IsDirtyString = "false";
		public const string Branch = "release-4.5.0-sr4.2";
		/// <summary>
		/// Short form of Sha, made of its first nine characters.
		/// </summary>
		public const string Commit = "bae4e2cce";
		public const string Sha = "bae4e2cceaf2e6b20e687ab72ed0edc72b3352c9";
		public const string Commits = "216";
		public const string Tag = "release-4.5.0-sr4.2";
		public const string BaseTag = "release-4.5.0-sr4.2";

		public class BaseVersion
		{
			public const string Major = "4";
			public const string Minor = "5";
			public const string Patch = "0";
		}

		public class SemVer
		{
			public const string Major = "4";
			public const string Minor = "5";
			/// <summary>
			/// Major and Minor match BaseVersion, but Patch takes the Commits count (216) instead
			/// of BaseVersion's 0.
			/// </summary>
			public const string Patch = "216";
			/// <summary>
			/// With no label, DashLabel is empty too.
			/// </summary>
			public const string Label = "";
			public const string DashLabel = "";
			public const string Source = "File";
		}
	}
}
