/*
 * Converts between bytes and other forms, namely UTF-8 text, PNG images, upper-case hex strings,
 * streams and BinaryFormatter payloads, and searches a stream for a byte sequence. Hex strings are
 * the shared text form: ImageToString, StreamToString and ObjectToString end in BytesToString, and
 * StringToImage, StringToStream and StringToObject start with StringToBytes, so each output reads
 * back through its pair. FindPosition and SeekPosition both move the caller's stream position.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.Serialization.Formatters.Binary;

namespace Galnevel.Utils
{
	//binary code to string expression
    public class BinUtil
    {
        
        public const string DefaultEncoder = "utf-8";


        /// <summary>
        /// 查找指定字节序列在流中位置并将位置指针指向该序列起始处<br />
        /// 如果没有找到将会将流位置指针置于流尾
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="byteSequence"></param>
        public static long SeekPosition(Stream stream, byte[] byteSequence)
        {
            long pos = FindPosition(stream, byteSequence);
            if (pos == -1) stream.Position = stream.Length;
            else stream.Position = pos;

            return stream.Position;
        }

        /// <summary>
        /// 查找指定字节序列在流中位置<br />
        /// 如果没有找到则返回-1;
        /// </summary>
        /// <param name="byteSequence"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static long FindPosition(Stream stream, byte[] byteSequence)
        {
            if (byteSequence.Length > stream.Length) return -1;

            byte[] buffer = new byte[byteSequence.Length];
            // Not disposed: that would close the caller's stream.
            BufferedStream br = new BufferedStream(stream, byteSequence.Length);
            while (br.Read(buffer, 0, byteSequence.Length) == byteSequence.Length)
            {
                if (byteSequence.SequenceEqual(buffer))
                    return br.Position - byteSequence.Length;

                br.Position -= byteSequence.Length - PadLeftSequence(buffer, byteSequence);
            }

            return -1;
        }

        /// <summary>
        /// Returns the smallest shift i, starting at 1, at which the tail of bytes from i equals
        /// the same-length head of seqBytes, or bytes.Length when no tail matches. With 'ABX'
        /// against 'ABC', neither 'BX' nor 'X' matches, so 3 is returned and the scan skips a full
        /// window. seqBytes must have at least bytes.Length - 1 elements.
        /// </summary>
        public static int PadLeftSequence(byte[] bytes, byte[] seqBytes)
        {
            int i = 1;
            while (i < bytes.Length)
            {

                int n = bytes.Length - i;
                byte[] src = new byte[n];
                byte[] dest = new byte[n];
                Array.Copy(bytes, i, src, 0, n);
                Array.Copy(seqBytes, dest, n);
                if (src.SequenceEqual(dest)) return i;
                i++;
            }
            return i;
        }

        /// <summary>
        /// 将字符串转换成比特数据
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static byte[] GetBytes(string str)
        {
            return Encoding.GetEncoding(DefaultEncoder).GetBytes(str);
        }

        /// <summary>
        /// 根据比特数据生成字符串
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static string GetString(byte[] bytes)
        {
            return Encoding.GetEncoding(DefaultEncoder).GetString(bytes);
        }

        /// <summary>
        /// 将img转成字符串格式（辅助localdb）
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        public static string ImageToString(Image img)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                img.Save(ms, ImageFormat.Png);
                byte[] imgBytes = new byte[ms.Length];
                ms.Seek(0, SeekOrigin.Begin);
                ms.Read(imgBytes, 0, imgBytes.Length);
                return BytesToString(imgBytes);
            }
        }

        public static Image StringToImage(string imgContent)
        {
            // Not disposed: the image reads from its stream for as long as it lives.
            return Image.FromStream(new MemoryStream(StringToBytes(imgContent)));
        }

        public static Image BytesToImage(byte[] bytes)
        {
            // Not disposed: the image reads from its stream for as long as it lives.
            return Image.FromStream(new MemoryStream(bytes));
        }

        /// <summary>
        /// 将img转成比特数据
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        public static byte[] ImageToBytes(Image img)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                img.Save(ms, ImageFormat.Png);
                byte[] imgBytes = new byte[ms.Length];
                ms.Seek(0, SeekOrigin.Begin);
                ms.Read(imgBytes, 0, imgBytes.Length);
                return imgBytes;
            }
        }

        /// <summary>
        /// 将比特数据串转换成表达比特数据的字符串
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static string BytesToString(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in bytes)
            {
                sb.Append(b.ToString("X2"));
            }

            return sb.ToString();
        }

        /// <summary>
        /// 将比特数据表达字符串转换成比特数据
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static byte[] StringToBytes(string s)
        {

            byte[] bytes = new byte[s.Length / 2];
            int c = 0;
            for (int i = 0; i < s.Length; i += 2)
            {
                string str = s.Substring(i, 2);
                bytes[c] = Convert.ToByte(str, 16);
                c++;
            }

            return bytes;
        }

        /// <summary>
        /// 将比特数据表达字符串转换成数据流
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Stream StringToStream(string s)
        { 
            return new MemoryStream(StringToBytes(s));
        }

        /// <summary>
        /// 将流转换成表达比特数据的字符串
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static string StreamToString(Stream stream)
        {
            stream.Position = 0;
            byte[] buffer = new byte[stream.Length];
            stream.Read(buffer, 0, buffer.Length);
            return BytesToString(buffer);
        }

        /// <summary>
        /// 将对象转换成表达比特数据的字符串
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ObjectToString(object obj)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(ms, obj);
                return StreamToString(ms);
            }
        }

        /// <summary>
        /// 将表达比特数据的字符串转换成对象
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static T StringToObject<T>(string s)
        {
            return (T)StringToObject(s);
        }

        public static object StringToObject(string s)
        {
            using (MemoryStream ms = new MemoryStream(StringToBytes(s)))
            {
                BinaryFormatter bf = new BinaryFormatter();
                return bf.Deserialize(ms);
            }
        }

        /// <summary>
        /// 从流中获取比特数据
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static byte[] ReadBytesFromStream(Stream stream)
        {
            stream.Position = 0;
            byte[] bytes = new byte[stream.Length];
            stream.Read(bytes, 0, bytes.Length);
            return bytes;
        }

    }
}
