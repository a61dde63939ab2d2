/*
 * Renders TextItem and NameValueItem through IRequestItem into one buffer, once as URL-encoded
 * pairs and once as multipart form sections.
 */
using System.IO;
using System.Text;
using Galnevel.Net.Http;
using Xunit;

namespace Galnevel.Tests
{
    public class HttpItemTests
    {
        private static string Render(bool isMultipart, params IRequestItem[] items)
        {
            var output = new MemoryStream();
            long written = 0;
            for (int i = 0; i < items.Length; i++)
            {
                // Each item gets its boundary before Render; the third argument is true from the
                // second item on, and in the expected URL-encoded output an "&" stands only
                // between pairs.
                items[i].SetBoundary("bnd", Encoding.ASCII.GetBytes("bnd"));
                written += items[i].Render(output, isMultipart, i > 0);
            }
            // Each Render must return the number of bytes it wrote, so the sum equals the stream
            // length.
            Assert.Equal(output.Length, written);
            return Encoding.UTF8.GetString(output.ToArray());
        }

        [Fact]
        public void ItemsRenderUrlEncodedPairs()
        {
            Assert.Equal("a=1+2&b=x%26y", Render(false, new TextItem("a", "1 2"), new NameValueItem("b", "x&y")));
        }

        [Fact]
        public void ItemsRenderMultipartSections()
        {
            // In multipart form each section starts with CRLF, "--" and the boundary, and values
            // are written raw, not URL-encoded, with "é" coming out as UTF-8.
            Assert.Equal(
                "\r\n--bnd\r\nContent-Disposition: form-data; name=\"a\";\r\n\r\n1 2" +
                "\r\n--bnd\r\nContent-Disposition: form-data; name=\"b\";\r\n\r\nx&é",
                Render(true, new TextItem("a", "1 2"), new NameValueItem("b", "x&é")));
        }

        [Fact]
        public void CookieProviderSharesOneJar()
        {
            Assert.NotNull(CookieProvider.CookieJar);
            Assert.Same(CookieProvider.CookieJar, CookieProvider.CookieJar);
        }
    }
}
