/*
 * Produces random serial strings from a cryptographic random source: an optional prefix, one
 * letter, then len minus one digits or letters. Each public overload holds lockobj while calling
 * UniqueSerial, because that method reads and replaces the static LastSerial, which keeps two
 * consecutive results from being equal.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Galnevel.Core
{
    public class SerialGen
    {
        private static string LastSerial = string.Empty;
        private static object lockobj = new Object();
        private static readonly RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();

        public static string Generate()
        {
            return Generate(8, false);
        }

        public static string Generate(string strPrefix)
        { 
            return Generate(strPrefix,8);
        }

        /// <summary>
        /// Setting ignore to true limits the characters to upper-case letters and digits, while
        /// false mixes both cases.
        /// </summary>
        public static string Generate(int len, bool ignore)
        { 
            lock (lockobj)
            {
                return UniqueSerial(string.Empty, len, ignore);
            }
        }

        public static string Generate(string strPrefix,int len)
        { 
            lock (lockobj)
            {
                return UniqueSerial(strPrefix, len, false);
            }
        }

        /// <summary>
        /// Reads four random bytes as an unsigned integer and takes the remainder by max, giving 0
        /// to max-1, so max must be positive.
        /// </summary>
        private static int NextIndex(int max)
        {
            byte[] buffer = new byte[4];
            rng.GetBytes(buffer);
            return (int)(BitConverter.ToUInt32(buffer, 0) % (uint)max);
        }

        /// <summary>
        /// len counts the characters after the prefix. Generate("SN", 3) yields a string like
        /// 'SNk4Q': one character from c1, which holds only letters, then two from c2. A len below
        /// 1 throws.
        /// </summary>
        private static string UniqueSerial(string strPrfix, int len, bool ignoreCase)
        {
            if (len < 1) throw new ArgumentOutOfRangeException("Unspecified argument.Please make sure the argument [len] greater than 1.");
            string s = strPrfix;
            string[] c1, c2;
            if (ignoreCase)
            {
                c1 = new string[] { "A", "B", "C", "D", "D", "E","F","G","H","I","J","K","L","M","N","O","P","Q","R","S","T","U","V","W","X","Y" ,"Z" };
                c2 = new string[] { "1", "2", "4", "5", "6", "7", "8", "9", "A", "B", "C", "D", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };
            }
            else
            {
                c1 = new string[] { "a", "b", "c", "d", "d", "e", "f", "g", "h", "i", "j", "k", "l", "m", "n", "o", "p", "q", "r", "s", "t", "u", "v", "w", "x", "y", "z", "A", "B", "C", "D", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };
                c2 = new string[] { "1", "2", "4", "5", "6", "7", "8", "9", "a", "b", "c", "d", "d", "e", "f", "g", "h", "i", "j", "k", "l", "m", "n", "o", "p", "q", "r", "s", "t", "u", "v", "w", "x", "y", "z", "A", "B", "C", "D", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };
            }

            s += c1[NextIndex(c1.Length)];
            for (int i = 0; i < len - 1; i++)
            {
                s += c2[NextIndex(c2.Length)];
            }
            // A repeat of the previous serial recurses to draw again, and earlier serials are not
            // tracked.
            if (LastSerial.Equals(s)) s = UniqueSerial(strPrfix, len, ignoreCase);
            else LastSerial = s;

            return s;
        }
    }
}
