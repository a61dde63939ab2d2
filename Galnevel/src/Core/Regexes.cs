/*
 * Holds regular-expression pattern constants for checking and cleaning text, plus StripHTML, which
 * runs a fixed chain of patterns over HTML to leave plain text. The constants are plain strings,
 * and StripHTML uses only ClearScriptTag among them. Several carry tokens such as {n}, {m} or
 * {gen} that nothing in this class replaces.
 */
using System;
using System.Text.RegularExpressions;

namespace Galnevel.Core
{
    public class Regexes
    {
        public const String ClearTags = "<[^>]*>";
        public const String ClearScriptTag = @"<script[^>]*?>.*?</script>";
        public const String ClearImageTag = @"<img[^>]*>";
        public const String ClearTagsWithoutGeneric = "<(?!{gen}).*?>";
        public const String Numeric = "^[0-9]*$";
        public const String MaxLenNumeric = @"^\d{n}$";
        public const String MinLenNumeric = @"^\d{{n},}$";
        public const String LimitedNumeric = @"^\d{{m},{n}}$";
        public const String StartWithNumeric = @"^(0|[1-9][0-9]*)$";
        public const String UDoubleDecimalDigits = @"^[0-9]+(\.[0-9]{2})?$";
        public const String ULimitedDecimalDigits = @"^[0-9]+(\.[0-9]{1,3})?$";
        public const String NonzeroUInteger = @"^\+?[1-9][0-9]*$";
        public const String NonzeroLInteger = @"^\-?[1-9][0-9]*$";
        public const String LimitedCharset = "^.{{n}}$";
        public const String Chars = @"^[A-Za-z]+$";
        public const String UpperChars = @"^[A-Z]+$";
        public const String LowerChars = @"^[a-z]+$";
        public const String CharsWithNumeric = @"^[A-Za-z0-9]+$";
        public const String Words = @"^\w+$";
        public const String GenPassword = @"^[a-zA-Z]\w{5,17}$";
        public const String ExisitedSpecialChars = "[^%&’,;=?$\"]+";
        public const String ChineseWords = @"^[一-龥]{0,}$";
        public const String ContainsChineseWords = @"[一-龥]+";
        public const String Email = @"^\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$";
        public const String InernetUrl = @"^http://([\w-]+\.)+[\w-]+(/[\w-./?%&=]*)?$";
        public const String CaptureImageSrc = @"(http(s)?\:\/\/)?(www\.)?(\w+\:\d+)?(\/\w+)+\.(png|gif|jpg|bmp|jpeg)";
        public const String PhoneFormat = @"^(\(\d{3,4}\)|\d{3,4}-)?\d{7,8}$";
        public const String Identity = @"^(\d{15}|\d{18})$";

        /// <summary>
        /// Applies each pattern in turn, case-insensitively and in multiline mode, replacing
        /// matches with the string at the same index in replacements, so the two arrays must stay
        /// equal in length and aligned. Scripts go first, then tags, then newline-led whitespace,
        /// and only then are entities decoded, so a decoded '&amp;lt;' stays a literal '&lt;'
        /// instead of being taken for a tag. For example,
        /// '&lt;b&gt;a&amp;nbsp;&amp;amp;b&lt;/b&gt;' comes out as 'a &amp;b'.
        /// </summary>
        public static string StripHTML(string HTML)
        {
            string[] patterns = new string[] 
            {
                ClearScriptTag,
                @"<(\/\s*)?!?((\w+:)?\w+)(\w+(\s*=?\s*(([""'])(\\[""'tbnr]|[^\7])*?\7|\w+)|.{0})|\s)*?(\/\s*)?>",
                @"([\r\n])[\s]+",
                @"&(quot|#34);",
                @"&(amp|#38);",
                @"&(lt|#60);",
                @"&(gt|#62);",
                @"&(nbsp|#160);",
                @"&(iexcl|#161);",
                @"&(cent|#162);",
                @"&(pound|#163);",
                @"&(copy|#169);",
                @"&#(\d+);",
                @"-->",
                @"<!--.*\n"
            };

            // The '&#(\d+);' step deletes any numeric reference left by earlier steps, so
            // '&#8217;' vanishes while '&#169;' has already become a character, and '-->' turns
            // into a line break.
            string[] replacements = new string[] { "", "", "", "\"", "&", "<", ">", " ", "¡", "¢", "£", "©", "", "\r\n", "" };

            string Htmlstr = HTML;
            for (int i = 0; i < patterns.Length; i++)
            {
                Htmlstr = new Regex(patterns[i], RegexOptions.IgnoreCase | RegexOptions.Multiline).Replace(Htmlstr, replacements[i]);
            }

            return (Htmlstr);
        }
    }
}
