using System;
using System.IO;
using System.Text;

namespace ProgDvbCommon
{
    /// <summary>
    /// Guesses the encoding of text: a byte order mark first, then UTF-16 without a mark, then
    /// valid UTF-8, then the Cyrillic single-byte pages (1251, KOI8-R, 866) by how much of the
    /// text decodes to ordinary Russian letters.
    /// </summary>
    public class CodepageDetector
    {
        const int MaxSampleSize = 64 * 1024;

        static readonly int[] g_CyrillicCodepages = new int[] { 1251, 20866, 866 };
        /// <summary>
        /// Rounded frequencies in percent of the Russian letters а..я in ordinary text.
        /// </summary>
        static readonly int[] g_LetterWeights = new int[]
        {
            8, 2, 5, 2, 3, 8, 1, 2, 7, 1, 3, 4, 3, 7, 11, 3,    // а..п
            5, 5, 6, 3, 0, 1, 0, 1, 1, 0, 0, 2, 2, 0, 1, 2      // р..я
        };

        /// <summary>
        /// Reads the start of the file. Text that fits none of the tests is taken as Windows 1252;
        /// a file that cannot be read gives UTF-8.
        /// </summary>
        public static Encoding GetTextFileEncoding(string fname)
        {
            byte[] block;
            try
            {
                using (FileStream fs = new FileStream(fname, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    block = new byte[(int)Math.Min(fs.Length, MaxSampleSize)];
                    int read = 0;
                    while (read < block.Length)
                    {
                        int n = fs.Read(block, read, block.Length - read);
                        if (n <= 0)
                            break;
                        read += n;
                    }
                    if (read < block.Length)
                        Array.Resize(ref block, read);
                }
            }
            catch (IOException)
            {
                return Encoding.UTF8;
            }
            catch (UnauthorizedAccessException)
            {
                return Encoding.UTF8;
            }
            return GetBytesArrayEncoding(block, Tools.Encodings.GetEncoding(1252));
        }

        /// <summary>
        /// Returns defEncoding (UTF-8 when null) for pure ASCII and for text that fits none of the
        /// tests.
        /// </summary>
        public static Encoding GetBytesArrayEncoding(byte[] block, Encoding defEncoding)
        {
            Encoding def = defEncoding ?? Encoding.UTF8;
            if (block == null || block.Length == 0)
                return def;

            if (block.Length >= 3 && block[0] == 0xEF && block[1] == 0xBB && block[2] == 0xBF)
                return Encoding.UTF8;
            if (block.Length >= 4 && block[0] == 0xFF && block[1] == 0xFE && block[2] == 0 && block[3] == 0)
                return Encoding.UTF32;
            if (block.Length >= 2 && block[0] == 0xFF && block[1] == 0xFE)
                return Encoding.Unicode;
            if (block.Length >= 2 && block[0] == 0xFE && block[1] == 0xFF)
                return Encoding.BigEndianUnicode;

            Encoding utf16 = DetectUtf16WithoutBom(block);
            if (utf16 != null)
                return utf16;

            bool ascii = true;
            foreach (byte b in block)
            {
                if (b >= 0x80)
                {
                    ascii = false;
                    break;
                }
            }
            if (ascii)
                return def;

            if (IsUtf8(block))
                return Encoding.UTF8;

            Encoding best = null;
            int bestScore = 0;
            foreach (int cp in g_CyrillicCodepages)
            {
                Encoding enc = Tools.Encodings.GetEncoding(cp);
                int score = CyrillicScore(enc.GetString(block));
                if (score > bestScore)
                {
                    bestScore = score;
                    best = enc;
                }
            }
            return best ?? def;
        }

        /// <summary>
        /// Text of mostly Latin characters in UTF-16 has a zero in every other byte.
        /// </summary>
        static Encoding DetectUtf16WithoutBom(byte[] block)
        {
            int pairs = block.Length / 2;
            if (pairs < 4)
                return null;
            int evenZeros = 0, oddZeros = 0;
            for (int i = 0; i + 1 < block.Length; i += 2)
            {
                if (block[i] == 0) evenZeros++;
                if (block[i + 1] == 0) oddZeros++;
            }
            if (oddZeros > pairs * 6 / 10 && evenZeros < pairs / 10)
                return Encoding.Unicode;
            if (evenZeros > pairs * 6 / 10 && oddZeros < pairs / 10)
                return Encoding.BigEndianUnicode;
            return null;
        }

        /// <summary>
        /// Checks the UTF-8 sequences; a sequence cut off by the end of the block is allowed.
        /// </summary>
        static bool IsUtf8(byte[] block)
        {
            int i = 0;
            while (i < block.Length)
            {
                byte b = block[i];
                int follow;
                if (b < 0x80) follow = 0;
                else if (b >= 0xC2 && b <= 0xDF) follow = 1;
                else if (b >= 0xE0 && b <= 0xEF) follow = 2;
                else if (b >= 0xF0 && b <= 0xF4) follow = 3;
                else return false;
                i++;
                for (int k = 0; k < follow; k++, i++)
                {
                    if (i >= block.Length)
                        return true;
                    if ((block[i] & 0xC0) != 0x80)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Positive when the non-ASCII characters are mostly Cyrillic letters with the letter
        /// frequencies of Russian text, without capitals inside words and not mixed with Latin
        /// letters in one word. A text read in the wrong Cyrillic page turns into rare letters,
        /// and accented Latin text read in a Cyrillic page fails the last test.
        /// </summary>
        static int CyrillicScore(string text)
        {
            int letters = 0, others = 0, score = 0;
            char prev = ' ';
            foreach (char c in text)
            {
                if (c < 0x80)
                {
                    if (IsAsciiLetter(c) && IsCyrillicLetter(prev))
                        score -= 8;
                    prev = c;
                    continue;
                }
                if (IsCyrillicLetter(c))
                {
                    letters++;
                    if (IsAsciiLetter(prev))
                        score -= 8;
                    char lc = char.ToLowerInvariant(c);
                    score += lc == 'ё' ? 0 : g_LetterWeights[lc - 'а'];
                    if (lc == c)
                        score += 1;
                    else if (IsCyrillicLetter(prev) && char.ToLowerInvariant(prev) == prev)
                        score -= 6;
                }
                else
                {
                    others++;
                    score -= 8;
                }
                prev = c;
            }
            if (letters * 10 < (letters + others) * 6)
                return 0;
            return Math.Max(score, 0);
        }

        static bool IsAsciiLetter(char c)
        {
            return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z');
        }

        static bool IsCyrillicLetter(char c)
        {
            return (c >= 'А' && c <= 'я') || c == 'ё' || c == 'Ё';
        }
    }
}
