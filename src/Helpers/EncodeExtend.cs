using System;
using System.Text;

namespace OblaVik.Helpers
{
    public static class EncodeExtend
    {
        /// <summary>
        /// The text's UTF-8 bytes in base 64, as passwords are kept.
        /// </summary>
        public static string EncodeTo64(this string toEncode)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(toEncode));
        }
    }
}
