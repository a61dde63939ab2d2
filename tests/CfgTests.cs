/*
 * Drives INIParser through parsing text and files, adding keys, saving and parsing again. The
 * tests pin down how it handles a comment before any header, a trailing comment on a value line,
 * brackets inside a value, an escaped newline and a repeated section header.
 */
using System.IO;
using System.Linq;
using Galnevel.Cfg;
using Xunit;

namespace Galnevel.Tests
{
    public class CfgTests
    {
        private static string Value(INIParser parser, string section, string key)
        {
            // Single throws unless exactly one key in the section has that name, so a duplicated
            // or lost key fails the test.
            return parser.GetSection(section).Single(i => i.Name == key).Value;
        }

        [Fact]
        public void ParsesReadsAddsSavesAndParsesAgain()
        {
            var parser = new INIParser();
            // "; settings" comes before any header, so it is expected in the Default section's
            // AfterLines, and the trailing "; the server" is cut from host's value, leaving
            // "local".
            parser.ParseText("; settings\n[db]\nhost = local ; the server\nport = 5432\n");
            Assert.Equal("local", Value(parser, "db", "host"));
            Assert.Equal("5432", Value(parser, "db", "port"));

            parser.GetSection("db").Add(new Ident("user", "sa"));
            var file = Path.GetTempFileName();
            parser.Save(file);

            var again = new INIParser();
            again.Parse(file);
            Assert.Equal("local", Value(again, "db", "host"));
            Assert.Equal("sa", Value(again, "db", "user"));
            Assert.Equal("; settings", again.Default.AfterLines.Single());
        }

        [Fact]
        public void BracketsInValueDoNotStartSection()
        {
            var parser = new INIParser();
            parser.ParseText("[a]\nk1 = 1\nk2 = [x]\nk3 = 3\n");
            Assert.Equal(new[] { "a" }, parser.GetSections().Select(s => s.Name));
            Assert.Equal("[x]", Value(parser, "a", "k2"));
            Assert.Equal("3", Value(parser, "a", "k3"));
        }

        [Fact]
        public void EscapedNewLineSurvivesSaveAndParse()
        {
            var parser = new INIParser();
            // The backslash and n in the value are expected to become "\r\n", and ToString must
            // escape them again so the reparse sees one value followed by a separate key.
            parser.ParseText("[a]\nk = one\\ntwo\nnext = 2\n");
            Assert.Equal("one\r\ntwo", Value(parser, "a", "k"));

            var again = new INIParser();
            again.ParseText(parser.ToString());
            Assert.Equal("one\r\ntwo", Value(again, "a", "k"));
            Assert.Equal("2", Value(again, "a", "next"));
        }

        [Fact]
        public void HeaderOfHeldSectionGoesOnInIt()
        {
            var parser = new INIParser();
            // GetSection before parsing creates "b", and the later "[b]" header fills that same
            // object; the second "[a]" adds k2 to the existing "a", so only two sections result.
            var held = parser.GetSection("b");
            parser.ParseText("[a]\nk1 = 1\n[b]\nkb = v\n[a]\nk2 = 2\n");
            Assert.Equal(2, parser.GetSections().Length);
            Assert.Equal(new[] { "k1", "k2" }, parser.GetSection("a").Select(i => i.Name));
            Assert.Equal("v", held.Single().Value);
        }
    }
}
