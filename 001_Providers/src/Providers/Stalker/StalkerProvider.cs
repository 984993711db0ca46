using BaseTypes;
using Providers.OTTBase;

namespace Providers.Stalker
{
	/// <summary>
	/// TV channels of a middleware portal; the channel categories are read before the list.
	/// </summary>
	public class StalkerProvider : OTTBaseProvider
	{
		public StalkerProvider(DeviceIDWT devID, ProviderType pt)
			: base(devID, pt)
		{
		}

		private StalkerApiManager Api => (StalkerApiManager)GetApiManager();

		protected internal override ChannelListBaseCommand MakeChannelListCommand()
		{
			return new API.ChannelListCommand(Api, this);
		}

		protected internal override GuideBaseCommand MakeGuideCommand()
		{
			return new API.GuideCommand(Api, this);
		}

		/// <summary>
		/// A channel list update gets the categories task in front of it.
		/// </summary>
		public override void GetTaskListForProviderUpdate(ExchangeHub.UpdateProviderRequestParams p)
		{
			int n = p.Result.Count;
			base.GetTaskListForProviderUpdate(p);
			for (int i = n; i < p.Result.Count; i++)
			{
				CustomByProviderTask t = p.Result[i] as CustomByProviderTask;
				if (t != null && t.Process is ChannelListBaseCommand)
				{
					p.Result.Insert(i, new CustomByProviderTask(new API.CategoriesCommand(Api), p.ForceMode));
					break;
				}
			}
		}
	}
}
