using System.Text;

namespace Tools
{
    /// <summary>
    /// Encodings by Windows code page number, including the single-byte pages (1251, 1252, 866,
    /// KOI8-R...) that .NET only knows once the code pages provider is registered.
    /// </summary>
    public class Encodings
    {
        static Encodings()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public static Encoding GetEncoding(int codepage)
        {
            return Encoding.GetEncoding(codepage);
        }
    }
}
