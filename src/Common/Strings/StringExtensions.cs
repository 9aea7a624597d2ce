using System.Text.RegularExpressions;

namespace IxsaVo.Strings
{
    public static class StringExtensions
    {
        /// <summary>
        /// Splits a PascalCase value into words: "NeedAttention" gives "Need Attention".
        /// </summary>
        public static string SplitIntoASentance(this string value)
        {
            return string.IsNullOrEmpty(value) ? value : Regex.Replace(value, "(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ");
        }
    }
}
