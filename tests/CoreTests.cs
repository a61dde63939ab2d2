/*
 * Covers a spread of Galnevel.Core helpers: exception levels, ObjectStorage and NumberCounter,
 * RegexArgs, the Regexes patterns, SerialGen, and Vu's conversion, text-check and case helpers.
 * Each test stands alone and fixes the results callers depend on, including which exception bad
 * input raises.
 */
using System;
using System.Collections.Generic;
using Galnevel.Core;
using Xunit;

namespace Galnevel.Tests
{
    public class CoreTests
    {
        [Fact]
        public void ExceptionsCarryTheirLevel()
        {
            Assert.Equal(ExceptionLevel.Base, new EIException("base").Level);
            EIException authorization = new AuthorizationException("no", new InvalidOperationException());
            Assert.Equal(ExceptionLevel.Authorization, authorization.Level);
            Assert.IsType<InvalidOperationException>(authorization.InnerException);
            Assert.Equal(ExceptionLevel.RequireCredential, new RequireCredentialException().Level);
        }

        [Fact]
        public void ObjectStorageCreatesAndKeepsDefaults()
        {
            // With AutoCreate off, Fetch of a missing key gives null; once it is on, the indexer
            // creates and stores an entry, so a later Fetch returns that same object.
            var storage = new ObjectStorage<List<int>>();
            Assert.Null(storage.Fetch("a"));
            storage.AutoCreate = true;
            var created = storage["a"];
            Assert.Same(created, storage.Fetch("a"));

            var kept = new List<int> { 1 };
            // Fetch with a default stores and returns it for a missing key; a second default is
            // ignored because "b" now exists, and only the indexer's setter replaces it. Items
            // then holds the two entries "a" and "b".
            Assert.Same(kept, storage.Fetch("b", kept));
            Assert.Same(kept, storage.Fetch("b", new List<int>()));
            storage["b"] = created;
            Assert.Same(created, storage.Fetch("b"));
            Assert.Equal(2, new List<List<int>>(storage.Items).Count);

            var counter = new NumberCounter();
            // Plain Fetch counts up from 1 as uint; Fetch with a key and value returns that value,
            // 5, for the new key "x".
            Assert.Equal(1u, counter.Fetch());
            Assert.Equal(2u, counter.Fetch());
            Assert.Equal(5, counter.Fetch("x", 5));
        }

        [Fact]
        public void RegexArgsCollectsPairs()
        {
            // Add returns the same RegexArgs so calls chain, and entries keep insertion order
            // after the one given to the constructor.
            var args = new RegexArgs(new RegexArg { Argument = "n", Value = "3" }).Add("m", "1").Add("gen", "p");
            Assert.Equal(new[] { "n", "m", "gen" }, args.ConvertAll(a => a.Argument));
            Assert.Equal("p", args[2].Value);
        }

        [Fact]
        public void StripHtmlLeavesText()
        {
            // StripHTML is expected to drop tags, and the script element together with its
            // content, and to turn &amp;, &nbsp; and &lt; into "&", a space and "<".
            var html = "<p class=\"x\">Fish &amp; <b>chips</b>&nbsp;&lt;3</p><script type=\"text/javascript\">alert(1)</script>";
            Assert.Equal("Fish & chips <3", Regexes.StripHTML(html));
        }

        [Fact]
        public void PhoneFormatTakesAreaCodeInBracketsOrWithDash()
        {
            // The area code must be either fully bracketed or followed by a dash; a lone closing
            // bracket does not match.
            Assert.Matches(Regexes.PhoneFormat, "(010)12345678");
            Assert.Matches(Regexes.PhoneFormat, "0571-1234567");
            Assert.DoesNotMatch(Regexes.PhoneFormat, "010)12345678");
        }

        [Fact]
        public void SerialGenHonoursPrefixAndLength()
        {
            // The serial is the prefix, one letter, then length minus one letters or digits, so
            // length 6 gives "SN" plus six characters. Two calls differ, the no-argument form
            // yields 8 characters, and length 0 throws ArgumentOutOfRangeException.
            var first = SerialGen.Generate("SN", 6);
            Assert.Matches("^SN[a-zA-Z][a-zA-Z0-9]{5}$", first);
            Assert.NotEqual(first, SerialGen.Generate("SN", 6));
            Assert.Equal(8, SerialGen.Generate().Length);
            Assert.Throws<ArgumentOutOfRangeException>(() => SerialGen.Generate("SN", 0));
        }

        [Fact]
        public void VuConverts()
        {
            // ToInt falls back to the given default for null, but unparseable text throws
            // FormatException instead; an object that cannot be converted makes ToDateTime throw
            // InvalidCastException. To and ToDic convert every element, or every key and value, to
            // the given type arguments.
            Assert.Equal(12, Vu.ToInt("12"));
            Assert.Equal(5, Vu.ToInt(null, 5));
            Assert.Equal(3000000000L, Vu.ToLong("3000000000"));
            Assert.Equal(1.5m, Vu.ToDecimal("1.5"));
            Assert.True(Vu.ToBool("True"));
            Assert.Equal(new DateTime(2020, 1, 2), Vu.ToDateTime("2020-01-02"));
            Assert.Equal(new[] { 1, 2 }, Vu.To<int, string>(new[] { "1", "2" }));
            Assert.Equal(new Dictionary<int, string> { { 1, "2" } }, Vu.ToDic<string, int, int, string>(new Dictionary<string, int> { { "1", 2 } }));
            Assert.Throws<FormatException>(() => Vu.ToInt("abc"));
            Assert.Throws<InvalidCastException>(() => Vu.ToDateTime(new object()));
        }

        [Fact]
        public void VuChecksText()
        {
            // Vu.True accepts the padded " Yes " and "1" but not "no", and Vu.False holds for
            // null. IsNaN gives true for "123" and false for "12a", and its second argument
            // decides what empty text yields.
            Assert.True(Vu.True(" Yes "));
            Assert.True(Vu.True("1"));
            Assert.False(Vu.True("no"));
            Assert.True(Vu.False(null));
            Assert.True(Vu.IsNaN("123"));
            Assert.False(Vu.IsNaN("12a"));
            Assert.False(Vu.IsNaN(""));
            Assert.True(Vu.IsNaN("", false));
            Assert.True(Vu.ContainsChineseWords("ab中"));
            Assert.Equal("Ann<ann@example.org>", Vu.FormatMailAddress("Ann", "ann@example.org"));
        }

        [Fact]
        public void VuChangesCase()
        {
            // Underscores, dashes and dots split words; PascalCase capitalises each word's first
            // letter and CamelCase all but the first word's. Non-ASCII letters are left alone:
            // "šx" stays lower case and "Šx" keeps its capital.
            Assert.Equal("MyName", Vu.PascalCase("my_name"));
            Assert.Equal("myNameIsX", Vu.CamelCase("my-name.is_x"));
            Assert.Equal("šx", Vu.PascalCase("šx"));
            Assert.Equal("aŠx", Vu.CamelCase("a_Šx"));
        }
    }
}
