/*
 * Converts text to a double using the current culture's number format.
 */
namespace smokeRpt
{
    static class XAPI
    {
        // 字符串转数字，空或非数字为0
        public static double xs2d(string s)
        {
            double d;
            return double.TryParse(s, out d) ? d : 0;
        }
    }
}
