/*
 * Contract for passing band levels and on/off or AGC settings to an implementing audio processor.
 */
using System;

namespace BaseEngine
{
    public interface IAudioProcessorParams
    {
        void ApParams_SetBands(int master, int[] bands);
        void ApParams_SetSettings(Boolean enabled, Boolean agcEnabled, int agcPeriudMS, Boolean agcFirstPeriud);
    }
}
