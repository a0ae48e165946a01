using System;
using System.Security.Cryptography;
using System.Text;

namespace TalbeVo
{
    public static class MD5Core
    {
        /// <summary>
        /// MD5 of the UTF-8 bytes of the text, as 32 lower-case hex digits.
        /// </summary>
        public static string GetHashString(string text)
        {
            return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
        }
    }
}
