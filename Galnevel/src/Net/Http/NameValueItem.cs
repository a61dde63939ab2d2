/*
 * A plain form field that writes itself to a request body stream, either as a multipart section or
 * as a URL-encoded name=value pair. Multipart output takes its boundary only from SetBoundary, so
 * that must be called before rendering in multipart mode. ContentType stays null for this item.
 */
using System;
using System.Net.Mime;
using System.IO;
using System.Text;
using System.Web;

namespace Galnevel.Net.Http
{
    public class NameValueItem : IRequestItem
    {
        string name;
        bool autoRelease;
        string value;
        string boundary;
        byte[] boundarybytes;
        System.Net.Mime.ContentType contentType=null;

        public NameValueItem(string name, string value)
        {
            this.name = name;
            this.value = value;
        }

        #region IRequestItem 成员
        public string Name {
            get { return this.name; }
            set { this.name = value; }
        }
        public object Value {
            get { return this.value; }
            // The as cast stores any non-string value as null.
            set { this.value = value as string; }
        }

        public RequestItemType ItemType {
            get { return RequestItemType.Field; }
        }
        public ContentType ContentType {
            get { return this.contentType; }
        }
        public bool AutoRelease {
            get { return this.autoRelease; }
            set { this.autoRelease = value; }
        }

        /// <summary>
        /// Outside multipart mode, options must be a boxed bool; true prefixes "&amp;" so pairs
        /// after the first join up. Only the value is URL-encoded: name "q" with value "a b" writes
        /// "q=a+b" and returns 5, the number of bytes written. Multipart output begins with CRLF
        /// and the boundary line, followed by the disposition header and the raw value.
        /// </summary>
        public long Render(Stream output, bool isMultipart, Object options)
        {

            string format = string.Empty;

            if (isMultipart)
                format = "\r\n--" + this.boundary + "\r\nContent-Disposition: form-data; name=\"{0}\";\r\n\r\n{1}";
            else
                format = ((bool)options ? "&" : "") + "{0}={1}";

            string data = string.Format(format, this.name, isMultipart ? this.value : HttpUtility.UrlEncode(this.value));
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
