/*
 * Provides string helpers that cut a prefix or a suffix, and that read the value out of a
 * KEY<value/> pattern.
 */
using System;

namespace COMMUNITY_Controls
{
    public static class StringExtensions
    {
        public static string Left(this string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value)) return value;
            // A negative length counts as its magnitude, so Left(-3) and Left(3) both keep the
            // first three characters.
            maxLength = Math.Abs(maxLength);

            return (value.Length <= maxLength
                   ? value
                   : value.Substring(0, maxLength)
                   );
        }

        public static string Right(this string str, int length)
        {
            // length must lie between 0 and str.Length, otherwise Substring throws.
            return str.Substring(str.Length - length, length);
        }

        public static string KeyValue(this string str, string key)
        {
            if (string.IsNullOrEmpty(str)) return str;
            string returnstr = "";
            try
            {
                int startIndex = 0;
                // Finds KEY<
                string keypattern = key + "<";
                // Only the first occurrence of the key is read. For example, "NAME<Bob/>" with key
                // "NAME" yields "Bob". A null or empty input is returned as it is, and a missing
                // key or missing "/>" gives "".
                int iIndex = str.IndexOf(keypattern, startIndex);
                // if KEY< found
                if (iIndex != -1)
                {
                    int lenkeypattern = keypattern.Length;
                    int istartpos = iIndex + lenkeypattern;
                    // Find /> ending
                    int iIndex2 = str.IndexOf("/>", istartpos);
                    if (iIndex2 != -1)
                    {
                        int wantedlen = iIndex2 - istartpos;
                        if (wantedlen != -1)
                        {
                            returnstr = str.Substring(istartpos, wantedlen);
                        }
                    }
                }
            }
            catch
            {
                returnstr = "";
            }
            return returnstr;
        }
    }
}
