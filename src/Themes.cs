namespace BasketTrader
{
    /// <summary>
    /// Plain string concatenation, so 5 seconds becomes "5000" milliseconds.
    /// </summary>
    public static class Themes
    {
        /// <summary>
        /// Appended to Unix seconds to give milliseconds.
        /// </summary>
        public const string MillisecondsSuffix = "000";
    }
}
