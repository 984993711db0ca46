/*
 * Declares a satellite tree item that adds no members and passes its parent unchanged to the base
 * constructor.
 */
using CPC;
using BaseTypes;
using Providers.Satellite.TranspondersBase;
using Tools;

namespace Providers.Satellite.Objects
{
    public class TVSourceSatelliteItem : TvSourceItem
    {
        public TVSourceSatelliteItem(TvSourceItem parent)
            : base(parent)
        {
        }
    }
}
