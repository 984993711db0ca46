namespace EngineWrapper.ProgEngine
{
    /// <summary>
    /// Helpers for the "||"-separated text protocol of the engine.
    /// </summary>
    public class Helper
    {
        /// <summary>
        /// Makes a URL safe as a field value: '|' would be read as part of a separator, so it is
        /// written as its URL escape "%7C", which means the same in a URL. Null gives "".
        /// </summary>
        public static string Fix(string url)
        {
            if (string.IsNullOrEmpty(url))
                return "";
            return url.Replace("|", "%7C");
        }
    }
}
