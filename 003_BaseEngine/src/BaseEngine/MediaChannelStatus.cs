/*
 * Three flags describe a media channel: encrypted, missing key and traffic present.
 */
namespace BaseEngine
{
    public class MediaChannelStatus
    {
        //зашифрованный канал
        public bool m_bCrypted;

        public bool m_bNoKey;

        //есть трафик
        public bool m_bTrafficPressent;
    }
}
