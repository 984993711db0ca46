// logoutCommand.cs
//

using Providers.OTTBase;
using Tools;

namespace Providers.RodinaTV
{
	/// <summary>
	/// Adds nothing; logout is handled wholly by the base command.
	/// </summary>
	internal class LogoutCommand : LogoutBaseCommand
	{
		internal LogoutCommand(ApiManagerBase m)
			: base(m)
		{ }
	}
}
