using BaseTypes;
using BaseEngine;

namespace BaseEngineCP
{
    /// <summary>
    /// Parses and writes the engine's text protocol for the BaseEngine classes; set once in
    /// IEnginePlatformApi.g_StringToEngineBaseConvertor. Names and parameters follow the statics of
    /// the JNI text convertor, so it can implement these members explicitly over them.
    /// </summary>
    public interface IStringToEngineBaseConvertor
    {
        Channel String2Channel(string text);
        string Channel2String(Channel ch);
        /// <summary>
        /// bufferMS is the buffering written when p asks for buffering; callers that have no
        /// playback buffer leave it at 0.
        /// </summary>
        string ProviderParamsToJni(ProviderParams p, int bufferMS = 0);
        string ChannelExtFieldsParamsToJni(ProviderParams pp, Channel ch);

        MediaProperties JniToMediaProperties(string text);
        TimeShiftStatus JniToTimeShiftStatus(string text);
        InputTrafficInformation JniToInputTrafficInformation(string text);
        MediaChannelStatus JniToMediaChannelStatus(string text);
        RecordPossibility String2RecordPossibility(string text);
        SubChannelsUrlCollection String2SubChannels(string text);
        /// <summary>
        /// count is the number of values that were asked of the engine.
        /// </summary>
        int[] String2SpecterValues(string text, int count);
        /// <summary>
        /// id is the record the reply belongs to.
        /// </summary>
        RecordStatus String2RecordStatus(string text, RecordProcessID id);
        SignalInfo JniToTimeTunerStatus(string text);
        BlindScannerStepResult JniToBlindScannerStepResult(string text);
        BuffersStatus JniToBuffersStatus(string text);
    }
}
