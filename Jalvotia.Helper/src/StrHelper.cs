namespace Jalvotia.Helper
{
    /// <summary>
    /// Ordinal-style range check for strings.
    /// </summary>
    public static class StrHelper
    {
        /// <summary>
        /// 判断str是否在(min,max)
        /// </summary>
        /// <param name="str"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static bool IsBetween(this string str, string min, string max)
        {
            // Both ends are exclusive, unlike NumHelper.IsBetween: "b".IsBetween("a", "b") is
            // false. Comparison is culture-sensitive.
            return string.Compare(str, min) >0 && string.Compare(str, max) < 0;
        }
    }
}
