/*
 * Encodes and decodes MIME encoded words of the form '=?charset?B?text?=' or '=?charset?Q?text?='.
 * DecodeSerial finds each word and replaces it with its decoded text through ProcessReplace, and
 * EncodeSerial wraps a whole string as one such word.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Galnevel.Utils
{
    public class StringCoder
    {
        public enum EncodeType : byte
        {
            QuotedPrintable,
            Base64
        }

        /// <summary>
        /// 序列解码器
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        public static string DecodeSerial(string src)
        {
            Regex reg = new Regex(@"=\?(?<encoder>[^\?]*)\?(?<type>[A-Za-z])\?(?<content>[^\?]*)\?=");
            if (reg.IsMatch(src))
            {
                return reg.Replace(src,new MatchEvaluator(ProcessReplace));
            }
            return src;
        }

        /// <summary>
        /// The type letter is case-insensitive: B is Base64 and Q goes to QuotedPrintableEncoding,
        /// while any other letter returns the raw text without its markers. An unknown charset name
        /// makes Encoding.GetEncoding throw. For example, '=?utf-8?B?SGk=?=' decodes to 'Hi'.
        /// </summary>
        private static string ProcessReplace(Match m)
        {
            string content = m.Groups["content"].Value;
            Encoding encoding = Encoding.GetEncoding(m.Groups["encoder"].Value);
            switch (m.Groups["type"].Value.ToLower())
            {
                case "b":
                    content = encoding.GetString(Convert.FromBase64String(content));
                    break;
                case "q":
                    content = QuotedPrintableEncoding.Decode(content, encoding);
                    break;
                default:
                    break;
            }
            return content;
        }

        /// <summary>
        /// Unknown EncodeType values fall to the Base64 branch, and the charset label is
        /// encoder.BodyName.
        /// </summary>
        public static string EncodeSerial(string src, EncodeType type, Encoding encoder)
        {
            switch (type)
            { 
                case EncodeType.Base64:
                default:
                    return string.Format("=?{0}?B?{1}?=", encoder.BodyName, Convert.ToBase64String(encoder.GetBytes(src)));
                case EncodeType.QuotedPrintable:
                    return string.Format("=?{0}?Q?{1}?=", encoder.BodyName, QuotedPrintableEncoding.Encode(src, encoder));
            }
        }
    }
}
