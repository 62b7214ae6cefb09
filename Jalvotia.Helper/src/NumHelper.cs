namespace Jalvotia.Helper
{
    /// <summary>
    /// Lenient number parsing and range checks.
    /// </summary>
    public static class NumHelper
    {
        /// <summary>
        /// 获取double值
        /// 解析失败则返回默认值def
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="def"></param>
        /// <returns></returns>
        public static double GetDouble(object obj, double def = 0)
        {
            double result = def;
            // A null object or text that does not parse as a double yields def; for example "abc"
            // with def 5 gives 5.
            if (obj != null && !double.TryParse(obj.ToString(), out result))
                result = def;

            return result;
        }

        /// <summary>
        /// 判断num是否在[min,max]
        /// </summary>
        /// <param name="num"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static bool IsBetween(this double num, double min, double max)
        {
            // Both ends are inclusive: 5.IsBetween(1, 5) is true.
            return num >= min && num <= max;
        }
    }
}
