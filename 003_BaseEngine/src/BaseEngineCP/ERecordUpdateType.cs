/*
 * Names the kinds of update a recording reports, each as a number.
 */
namespace BaseEngineCP
{
    /// <summary>
    /// Update is 0, so an unset value reads as Update, not Started.
    /// </summary>
    public enum ERecordUpdateType { Started = 1, Update = 0, Finished = 2, RecordStopedFromEngine = 3 };
}
