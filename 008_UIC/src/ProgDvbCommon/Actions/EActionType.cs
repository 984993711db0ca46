namespace ProgDvbCommon.Actions
{
    /// <summary>
    /// Group of an action in the key bindings page (a divider goes between groups). Actions name
    /// the groups in two ways; the second names are the same groups.
    /// </summary>
    public enum EActionType
    {
        System,
        Playback,
        Channel,
        Video,
        AudioOptions,
        RecordOptions,
        PIP,

        SystemAction = System,
        ChannelAction = Channel,
        VisualOption = Video,
        eAudio = AudioOptions,
    }
}
