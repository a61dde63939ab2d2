/*
 * Exercises the Galnevel.Utils helpers and Env: path mapping and folder creation, MIME
 * encoded-words through StringCoder, reflection and enum helpers run against Shade and Sample,
 * DictionaryUtil reads from a start index, and SpecialXmlWriter's optional declaration. Shade and
 * Sample are only targets, and their attributes, visibility and members are what the assertions
 * depend on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using Galnevel.Core;
using Galnevel.Utils;
using Xunit;

namespace Galnevel.Tests
{
    public enum Shade
    {
        /// <summary>
        /// Plain has no Description, so it is the member that attribute filters must skip; since
        /// members start at 1, default(Shade) is 0 and names no member.
        /// </summary>
        [Description("light")] Light = 1,
        Plain = 2,
        [Description("dark")] Dark = 3,
    }

    public class Sample
    {
        /// <summary>
        /// Answer is the only field with a Description; the private constant hidden is read back
        /// through GetStaticField.
        /// </summary>
        [Description("the answer")] public static int Answer = 42;
        public static string Greeting = "hi";
        private const int hidden = 7;

        public int Count;
        public string Name { get; set; }

        public Sample() { }
        /// <summary>
        /// Private, yet CreateObject is expected to reach it with one string argument.
        /// </summary>
        private Sample(string name) { Name = name; }

        public string Hello(string who) { return "hello " + who + Name; }
        public static int Twice(int n) { return n * 2; }
    }

    public class UtilsTests
    {
        [Fact]
        public void MapPathOfRelativePathOutsideWebRequestUsesRoot()
        {
            // Outside a web request a relative path is joined to the base folder, while one
            // starting with "/" comes back as it is.
            Assert.False(Env.IsWebApp);
            Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data/x.txt"), IOUtil.MapPath("data/x.txt"));
            Assert.Equal("/var/x.txt", IOUtil.MapPath("/var/x.txt"));
        }

        [Fact]
        public void MakeDirAddsSuffixOnConflict()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // The first call creates dir; with the flag set and the folder already there, each
            // later call appends "_x" to the name it tried, giving dir_x and then dir_x_x. Without
            // the flag dir comes back unchanged.
            Assert.Equal(dir, IOUtil.MakeDir(dir, true, "x"));
            Assert.Equal(dir + "_x", IOUtil.MakeDir(dir, true, "x"));
            Assert.Equal(dir + "_x_x", IOUtil.MakeDir(dir, true, "x"));
            Assert.Equal(dir, IOUtil.MakeDir(dir));
            Assert.True(Directory.Exists(dir + "_x_x"));
        }

        [Fact]
        public void EncodedWordsRoundTrip()
        {
            var text = "Grüße, 中文 mail";
            // Base64 words begin "=?utf-8?B?"; DecodeSerial finds the word inside mixed text and
            // keeps the "Re: " around it.
            var b = StringCoder.EncodeSerial(text, StringCoder.EncodeType.Base64, Encoding.UTF8);
            Assert.StartsWith("=?utf-8?B?", b);
            Assert.Equal("Re: " + text, StringCoder.DecodeSerial("Re: " + b));

            var gb2312 = Encoding.GetEncoding("gb2312");
            // In the Q form each byte that is not a plain letter or digit becomes =XX and the
            // space becomes "_".
            Assert.Equal("=?gb2312?Q?=D6=D0=CE=C4_a?=", StringCoder.EncodeSerial("中文 a", StringCoder.EncodeType.QuotedPrintable, gb2312));
            foreach (var encoding in new[] { Encoding.UTF8, gb2312 })
            {
                // The text holds "=", "?", "_" and a space, each meaningful in the Q form, and the
                // round trip must give them back in both charsets.
                var q = StringCoder.EncodeSerial("价格 = 5?_ok", StringCoder.EncodeType.QuotedPrintable, encoding);
                Assert.Equal("价格 = 5?_ok", StringCoder.DecodeSerial(q));
            }
        }

        [Fact]
        public void EvaluateSetsFieldAndProperty()
        {
            var target = new Sample();
            // Evaluate converts the value to the member's type, so "5" becomes the int 5 and 7
            // becomes "7". With ReflectMember.Properties only properties are set, so the field
            // Count keeps 5 while Name gets "x".
            RefUtil.Evaluate(target, "5", "Count");
            RefUtil.Evaluate(target, 7, "Name");
            Assert.Equal(5, target.Count);
            Assert.Equal("7", target.Name);

            RefUtil.Evaluate(target, new object[] { 9, "x" }, new[] { "Count", "Name" }, ReflectMember.Properties);
            Assert.Equal(5, target.Count);
            Assert.Equal("x", target.Name);
        }

        [Fact]
        public void RefUtilCreatesInvokesAndReads()
        {
            var made = (Sample)RefUtil.CreateObject(typeof(Sample), "bob");
            Assert.Equal("bob", made.Name);
            // Invoke<Sample> works on a new Sample whose Name is empty, so nothing follows "ann";
            // on made the name "bob" is appended.
            Assert.Equal("hello ann", RefUtil.Invoke<Sample>("Hello", "ann"));
            Assert.Equal("hello annbob", RefUtil.Invoke(made, "Hello", "ann"));
            Assert.Equal(8, RefUtil.InvokeStatic(typeof(Sample), "Twice", 4));
            // GetStaticField returns the constant as the text "7", not as an int.
            Assert.Equal("7", RefUtil.GetStaticField(typeof(Sample), "hidden"));

            // FieldsRestrictTo maps field names to their attribute by default, or to the field's
            // value when given true; EnumList maps every member name to its number, Plain
            // included.
            Assert.Equal("the answer", Assert.Single(RefUtil.FieldsRestrictTo<DescriptionAttribute>(typeof(Sample))).Value.Description);
            Assert.Equal(42, RefUtil.FieldsRestrictTo<DescriptionAttribute>(typeof(Sample), true)["Answer"]);
            Assert.Equal(new Dictionary<string, int> { { "Light", 1 }, { "Plain", 2 }, { "Dark", 3 } }, RefUtil.EnumList<int>(typeof(Shade)));
        }

        [Fact]
        public void EnumUtilFindsValuesAndAttributes()
        {
            Assert.Equal(Shade.Dark, EnumUtil.GetValue<Shade>("Dark"));
            // A name that is no member gives default(Shade) instead of throwing.
            Assert.Equal(default(Shade), EnumUtil.GetValue<Shade>("Missing"));

            var described = EnumUtil.EnumListRestrictTo<DescriptionAttribute>(typeof(Shade));
            // Only members carrying a Description are listed, in declaration order; with true the
            // map holds enum values instead of attributes, and a member without the attribute
            // yields null.
            Assert.Equal(new[] { "Light", "Dark" }, described.Keys);
            Assert.Equal("dark", described["Dark"].Description);
            Assert.Equal(Shade.Light, EnumUtil.EnumListRestrictTo<DescriptionAttribute>(typeof(Shade), true)["Light"]);
            Assert.Equal("light", EnumUtil.GetEnumFieldAttribute<DescriptionAttribute>(Shade.Light).Description);
            Assert.Null(EnumUtil.GetEnumFieldAttribute<DescriptionAttribute>(Shade.Plain));
            Assert.Equal(42, EnumUtil.FieldsRestrictTo<DescriptionAttribute>(typeof(Sample), true)["Answer"]);
            Assert.Equal(2, EnumUtil.GetEnumFields<int>(typeof(Shade))["Plain"]);
        }

        [Fact]
        public void DictionaryUtilReturnsFromStartIndex()
        {
            var dic = new Dictionary<string, int> { { "a", 1 }, { "b", 2 }, { "c", 3 } };
            // The second argument is a start index in enumeration order; an index equal to the
            // count gives an empty result.
            Assert.Equal(new[] { "a", "b", "c" }, DictionaryUtil.GetKeys(dic));
            Assert.Equal(new[] { "b", "c" }, DictionaryUtil.GetKeys(dic, 1));
            Assert.Equal(new[] { 3 }, DictionaryUtil.GetValues(dic, 2));
            Assert.Empty(DictionaryUtil.GetValues(dic, 3));
        }

        private static string WriteXml(bool includeStartDocument, Encoding encoding)
        {
            var stream = new MemoryStream();
            using (var writer = new SpecialXmlWriter(stream, encoding, includeStartDocument))
            {
                writer.WriteStartDocument();
                writer.WriteElementString("a", "é");
            }
            // A byte order mark the encoding may put in front is trimmed before comparing.
            return encoding.GetString(stream.ToArray()).TrimStart('\uFEFF');
        }

        [Fact]
        public void SpecialXmlWriterWritesDeclarationOnlyWhenAsked()
        {
            // With the flag true, WriteStartDocument writes a declaration naming the encoding;
            // with false it is skipped and only the element is written.
            Assert.Equal("<?xml version=\"1.0\" encoding=\"utf-16\"?><a>é</a>", WriteXml(true, Encoding.Unicode));
            Assert.Equal("<a>é</a>", WriteXml(false, Encoding.Unicode));

            var file = Path.GetTempFileName();
            using (var writer = new SpecialXmlWriter(file, Encoding.GetEncoding("iso-8859-1"), true))
            {
                writer.WriteStartDocument();
                writer.WriteElementString("a", "é");
            }
            var latin1 = Encoding.GetEncoding("iso-8859-1");
            // The file form writes the declaration too, and é is stored as a single Latin-1 byte.
            Assert.Equal("<?xml version=\"1.0\" encoding=\"iso-8859-1\"?><a>é</a>", latin1.GetString(File.ReadAllBytes(file)));

            var text = new StringWriter();
            // The TextWriter form with false also leaves the declaration out.
            using (var writer = new SpecialXmlWriter(text, false))
            {
                writer.WriteStartDocument();
                writer.WriteElementString("a", "b");
            }
            Assert.Equal("<a>b</a>", text.ToString());
        }
    }
}
