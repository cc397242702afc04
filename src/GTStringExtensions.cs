/*
 * Extension and static helpers for strings. They strip or filter characters, format numbers as
 * text, change letter case and test for blank input. IsBlank and NotBlank build on IsNullOrEmpty
 * and IsWhiteSpace, so their null and empty handling comes from those two.
 */
using System;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Text.RegularExpressions;

    public static class GTStringExtensions {
        public static string GetNumbers(this string input) {
            return new string (input.Where(char.IsDigit).ToArray());
        }

        /// <summary>
        /// Decomposing to FormD splits an accented letter into its base letter plus combining
        /// marks, which are then dropped and the rest recomposed, so "café" becomes "cafe".
        /// </summary>
        public static string RemoveDiacritics(this string str) {
            str = str.Normalize(NormalizationForm.FormD);
            StringBuilder sb = new StringBuilder ();
            for (int t = 0; t < str.Length; t++) {
                char c = str[t];
                if (CharUnicodeInfo.GetUnicodeCategory (c) 
                    != UnicodeCategory.NonSpacingMark) sb.Append (c);
            }
            return sb.ToString ().Normalize (NormalizationForm.FormC);
        }

        /// <summary>
        /// No format provider is given, so the current culture picks the decimal separator.
        /// </summary>
        public static string Decimals2(float number) {
            return string.Format("{0:0.00}", number);
        }

        /// <summary>
        /// Whole values print without decimals and others with two: 3.0 gives "3" and 3.5 gives
        /// "3.50".
        /// </summary>
        public static string Price(double number) {
            return string.Format(Math.Round(number) == number ? "{0:0}" : "{0:0.00}", number);
        }

        public static bool IsNullOrEmpty(this string item) {
            return string.IsNullOrEmpty(item);
        }

        /// <summary>
        /// TextInfo.ToTitleCase leaves words that are all uppercase unchanged.
        /// </summary>
        public static string ToTitleCase(this string item) {
            return GTSystem.GetCulture().TextInfo.ToTitleCase(item);
        }

        public static string ToFirstUpper(this string str) {
            if (str == null) {
                return null;
            }
            // Strings of length 0 or 1 fall through to ToUpper, so an empty string comes back
            // empty.
            if (str.Length > 1) {
                return char.ToUpper(str[0]) + str.Substring(1);
            }
            return str.ToUpper();
        }

        public static string ToFirstLower(this string str) {
            if (str == null) {
                return null;
            }
            if (str.Length > 1) {
                return char.ToLower(str[0]) + str.Substring(1);
            }
            return str.ToLower();
        }

    public static bool IsWhiteSpace(this string input)
    {
        // Null and empty return false here, and IsBlank checks them separately.
        if (input.IsNullOrEmpty()) return false;
        
        // Regex Explanation:
        // ^ = beginning of line
        // \s = whitespace chars (tabs, lineBreaks, ...)
        // + = one or more
        // $ = end of line
        return Regex.IsMatch(input, @"^\s+$");
    }
        

    public static bool IsBlank(this string input)
    {
        return input.IsNullOrEmpty() || input.IsWhiteSpace();
    }


    
        public static bool NotBlank(this string input)
        {
            return !input.IsBlank();
        }

        /// <summary>
        /// Unlike the two ASCII-only variants below, \w also keeps underscores and non-ASCII
        /// letters and digits.
        /// </summary>
        public static string azAZ09_(this string item, string replaceWith = "") => Regex.Replace(item, @"[^\w]", replaceWith);
        public static string azAZ09(this string item, string replaceWith = "") => Regex.Replace(item, @"[^a-zA-Z0-9]", replaceWith);
        public static string azAZ(this string item, string replaceWith = "") => Regex.Replace(item, @"[^a-zA-Z]", replaceWith);

        /// <summary>
        /// Every whitespace character except the plain space is removed, so "a\tb c" gives "ab c".
        /// </summary>
        public static string RemoveNonSpaceWhitespace(this string input)
        {
            return new string (input.Where(c => !char.IsWhiteSpace(c) || c == ' ').ToArray());
        }

        /// <summary>
        /// A null a or b throws when Trim is called.
        /// </summary>
        public static bool EqualsTrimmedIgnoreCase(this string a, string b)
        {
            return a.Trim().Equals(b.Trim(), StringComparison.OrdinalIgnoreCase);
        }
    }
