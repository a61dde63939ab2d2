using System;
using System.IO;
using System.Text;

namespace Galnevel.Utils
{
    /// <summary>
    /// The Q form of MIME encoded-words: a byte is written as "=XX" unless it is a plain letter or
    /// digit, and a space is written as "_".
    /// </summary>
    public class QuotedPrintableEncoding
    {
        public static string Encode(string src, Encoding encoding)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in encoding.GetBytes(src))
            {
                char c = (char)b;
                if (c == ' ')
                    sb.Append('_');
                else if (c < 128 && char.IsLetterOrDigit(c))
                    sb.Append(c);
                else
                    sb.AppendFormat("={0:X2}", b);
            }
            return sb.ToString();
        }

        public static string Decode(string content, Encoding encoding)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                for (int i = 0; i < content.Length; i++)
                {
                    if (content[i] == '=' && i + 2 < content.Length)
                    {
                        ms.WriteByte(Convert.ToByte(content.Substring(i + 1, 2), 16));
                        i += 2;
                    }
                    else
                    {
                        ms.WriteByte(content[i] == '_' ? (byte)' ' : (byte)content[i]);
                    }
                }
                return encoding.GetString(ms.ToArray());
            }
        }
    }
}
