/*
 * A StalkerVodSource that sets _IsSerial, so its genre and film commands get the series flag, and
 * whose caption ends in " Serials".
 */
using BaseTypes;
using VOD;


namespace Providers.Stalker
{
	internal class StalkerTvSeriesSource : StalkerVodSource
	{
		public StalkerTvSeriesSource(StalkerProviderType pt, DeviceIDWT deviceID)
			: base(pt, deviceID)
		{
			_IsSerial = true;
		}

		public override string IVodSource_GetCaption()
		{
			return ApiManagerBase.GetProviderType().GetCaption() + " Serials";
		}
	}
}
