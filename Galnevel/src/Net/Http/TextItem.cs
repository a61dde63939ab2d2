/*
 * A text form field with a fixed text/plain content type. Render writes it into a request body
 * stream as a multipart section or as a URL-encoded pair and returns the number of bytes written.
 * SetBoundary must supply the boundary before any multipart rendering.
 */
using System;
using System.IO;
using System.Net.Mime;
using System.Text;
using System.Web;

namespace Galnevel.Net.Http
{
    public class TextItem : IRequestItem
    {
        private string name;
        private bool autoRelease;
        private string value;
        private ContentType contentType;
        private string boundary;
        private byte[] boundarybytes;

        public TextItem(string name, string value)
        {
            this.name = name;
            this.value = value;
            this.contentType = new ContentType("text/plain");
        }

        #region IRequestItem 成员

        public string Name {
            get { return this.name; }
            set { this.name = value; }
        }
        public object Value {
            get { return this.value; }
            // The as cast turns any non-string value into null.
            set { this.value = value as string; }
        }

        public RequestItemType ItemType {
            get { return RequestItemType.Text; }
        }
        public ContentType ContentType {
            get { return this.contentType; }
        }
        public bool AutoRelease {
            get { return this.autoRelease; }
            set { this.autoRelease = value; }
        }

        /// <summary>
        /// Outside multipart mode, options must be a boxed bool telling whether "&amp;" goes first,
        /// as it should for every pair after the first. Multipart output writes CRLF, "--" and the
        /// boundary, then the Content-Disposition line naming the field, a blank line and the
        /// value. The closing boundary is not written here.
        /// </summary>
        public long Render(Stream output, bool isMultipart, Object options)
        {            
            string format = string.Empty;

            if (isMultipart)
                format = "\r\n--" + this.boundary + "\r\nContent-Disposition: form-data; name=\"{0}\";\r\n\r\n{1}";
            else
                format = ((bool)options?"&":"")+"{0}={1}";

            string data = string.Format(format, this.name, isMultipart ? this.value : HttpUtility.UrlEncode(this.value));
            // A multipart section carries the value as it is, in UTF-8. Otherwise ASCII is enough
            // because the value is URL-encoded; the name is not encoded, so non-ASCII characters
            // in it become '?'.
            byte[] bytes = (isMultipart ? Encoding.UTF8 : Encoding.ASCII).GetBytes(data);
            output.Write(bytes, 0, bytes.Length);
            return bytes.Length;
        }
        #endregion

        public void SetBoundary(string boundary, byte[] boundarybytes)
        {
            this.boundarybytes = boundarybytes;
            this.boundary = boundary;
        }
    }
}
