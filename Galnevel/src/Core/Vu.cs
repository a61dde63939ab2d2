/*
 * Converts values between types and tests strings. The To overloads do the conversion, and the
 * typed helpers such as ToInt, ToBool and ToDateTime only pass a fallback to To<T>(object, T).
 * Array and dictionary conversion map each element through To. The text checks run patterns from
 * Regexes or compare against a fixed word list. ToCase backs PascalCase and CamelCase by dropping
 * separators and upper-casing the letter that follows them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Galnevel.Core
{
    public class Vu
    {
        /// <summary>
        /// Each element goes through To&lt;TNew&gt;(object), so a null element with a value-type
        /// target becomes default(TNew); the result keeps the length and order of args.
        /// </summary>
        public static TNew[] To<TNew, TOld>(TOld[] args)
        {
            TNew[] newargs = new TNew[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                newargs[i] = To<TNew>(args[i]);
            }

            return newargs;
        }

        /// <summary>
        /// Keys and values go through To with default fallbacks, so null values become
        /// default(NewValue). Two old keys that convert to one new key, such as "1" and "01" both
        /// becoming int 1, make Add throw.
        /// </summary>
        public static Dictionary<NewKey, NewValue> ToDic<OldKey, OldValue, NewKey, NewValue>(IDictionary<OldKey, OldValue> oldObj)
        {
            var newDic = new Dictionary<NewKey, NewValue>();
            foreach (var item in oldObj)
            {
                newDic.Add(To<NewKey>(item.Key, default(NewKey)), To<NewValue>(item.Value, default(NewValue)));
            }

            return newDic;
        }

        /// <summary>
        /// The fallback covers only null. A value already of type T is cast, and anything else goes
        /// to Convert.ChangeType, which throws on unconvertible input: ToInt("12") gives 12,
        /// ToInt(null) gives 0, and ToInt("x") throws FormatException.
        /// </summary>
        public static T To<T>(object val, T @default)
        {
            Type t = typeof(T);
            if (val == null) return @default;

            if (val is T)
                return (T)val;
            return (T)Convert.ChangeType(val, t);
        }

        /// <summary>
        /// Without a fallback, null yields default(T) for value types. For reference types null
        /// reaches Convert.ChangeType, which returns null for them.
        /// </summary>
        public static T To<T>(object val)
        {
            Type t = typeof(T);
            if (val == null && t.IsValueType)
                return default(T);

            if (val is T)
                return (T)val;
            return (T)Convert.ChangeType(val, t);
        }

        public static string ToString(object val)
        { return To(val, (string)null); }

        public static string ToString(object val, string def)
        { return To(val, def); }

        public static bool ToBool(object val)
        { return To(val, false); }

        public static bool ToBool(object val, bool def)
        { return To(val, def); }

        public static DateTime ToDateTime(object val)
        { return To(val, DateTime.MinValue); }

        public static DateTime ToDateTime(object val, DateTime def)
        { return To(val, def); }

        public static decimal ToDecimal(object val)
        { return To(val, Decimal.Zero); }

        public static decimal ToDecimal(object val, decimal def)
        { return To(val, def); }

        public static int ToInt(object val)
        { return To(val, 0); }

        public static int ToInt(object val, int def)
        { return To(val, def); }

        public static long ToLong(object val)
        { return To(val, 0L); }

        public static long ToLong(object val, long def)
        { return To(val, def); }

        public static short ToShortInt(object val)
        { return To(val, (short)0); }

        public static short ToShortInt(object val, short def)
        { return To(val, def); }

        /// <summary>
        /// The comparison uses the trimmed, lower-cased text, so " YES " counts as true. Null,
        /// empty and any other word count as false, which makes False return true for them.
        /// </summary>
        public static bool True(string src)
        {
            if (string.IsNullOrEmpty(src)) return false;
            switch (src.Trim().ToLower())
            {
                case "t":
                case "true":
                case "y":
                case "yes":
                case "1":
                    return true;
                default:
                    return false;
            }
        }

        public static bool False(string src)
        {
            return !(True(src));
        }

        public static bool IsNaN(string src)
        {
            return IsNaN(src, true);
        }

        /// <summary>
        /// Returns whether src matches Regexes.Numeric. With exceptEmpty set, null or empty text
        /// returns false before the regex runs.
        /// </summary>
        public static bool IsNaN(string src, bool exceptEmpty)
        {
            if (exceptEmpty && string.IsNullOrEmpty(src)) return false;
            return System.Text.RegularExpressions.Regex.IsMatch(src, Regexes.Numeric);
        }

        public static bool Is(string src, string regex)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(src, regex);
        }

        public static bool CharsWithNumeric(string src)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(src, Regexes.CharsWithNumeric);
        }

        public static bool ContainsChineseWords(string src)
        {
            return ContainsChineseWords(src, true);
        }

        public static bool ContainsChineseWords(string src, bool exceptEmpty)
        {
            if (exceptEmpty && string.IsNullOrEmpty(src)) return false;
            return System.Text.RegularExpressions.Regex.IsMatch(src, Regexes.ContainsChineseWords);
        }

        /// <summary>
        /// Builds "name&lt;address&gt;" with no space between the two parts; the list overloads
        /// join addresses with ";".
        /// </summary>
        public static string FormatMailAddress(string diplayname, string address)
        {
            return string.Format("{0}<{1}>", diplayname, address);
        }

        public static string FormatMailAddress(List<string> addresslist)
        {
            return string.Join(";", addresslist.ToArray());
        }

        public static string FormatMailAddress(string[] addresslist)
        {
            return string.Join(";", addresslist);
        }

        public static string PascalCase(string src)
        {
            return ToCase(src, false);
        }

        public static string CamelCase(string src)
        {
            return ToCase(src, true);
        }

        /// <summary>
        /// The separators '_', '-' and '.' are dropped and mark the next kept character, which is
        /// upper-cased only if it is ASCII a–z. Pascal case starts marked and camel case does not,
        /// so "user_name" gives "userName" in camel case and "UserName" in Pascal case. Digits and
        /// existing capitals are copied unchanged.
        /// </summary>
        public static string ToCase(string src, bool camelCase)
        {
            char[] @char = src.ToCharArray();
            char[] @new = new char[@char.Length];

            uint offset = 0;
            bool marked = !camelCase;

            foreach (var item in @char)
            {
                //48-57:数字  65-90:大写字母 97-122:小写字母
                switch (item)
                {
                    case '_':
                    case '-':
                    case '.': marked = true; break;
                    default:
                        // Subtracting 32 maps a lower-case ASCII letter to its capital, for
                        // example 'n' (110) to 'N' (78).
                        if (item > 96 && item < 123)
                        {
                            @new[offset] = (marked) ? (char)(item - 32) : item;
                        }
                        else
                        {
                            @new[offset] = item;
                        }
                        offset++;
                        marked = false;
                        break;
                }
            }

            // The output is shorter than the input by the number of separators, so the buffer is
            // trimmed to the count actually written.
            Array.Resize(ref @new, (int)offset);

            return new string(@new);
        }

    }
}
