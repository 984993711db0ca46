/*
 * Video format codes; VideoFormatMPeg2 is an alias carrying MPEG2's value 1.
 */
namespace BaseTypes
{
    public enum EVideoFormatType
    {
        MPEG2 = 1, VideoFormatMPeg2 = MPEG2,
    }
}
