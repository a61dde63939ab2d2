namespace Galnevel.Net.Http
{
    /// <summary>
    /// Request 请求项接口
    /// </summary>
    public interface IRequestItem
    {
        string Name { get; set; }
        object Value { get; set; }
        RequestItemType ItemType { get; }
        System.Net.Mime.ContentType ContentType { get; }
        /// <summary>
        /// Whether the item releases its value after rendering.
        /// </summary>
        bool AutoRelease { get; set; }
        /// <summary>
        /// Writes this item to the output stream and returns a long, which is taken to be the
        /// number of bytes written.
        /// </summary>
        long Render(System.IO.Stream output, bool isMultipart, object options);
        /// <summary>
        /// Supplies the multipart boundary both as text and as bytes before the item is rendered.
        /// </summary>
        void SetBoundary(string boundary, byte[] boundarybytes);
    }
    /// <summary>
    /// Request 请求方式
    /// </summary>
    public enum MethodType
    {
        /// <summary>
        /// GET 方式
        /// </summary>
        GET,
        /// <summary>
        /// POST 方式
        /// </summary>
        POST
    }
    /// <summary>
    /// Request 请求项类型
    /// </summary>
    public enum RequestItemType
    {
        /// <summary>
        /// 传统表单字段
        /// </summary>
        Field,
        /// <summary>
        /// 表单元素上传文件
        /// </summary>
        File,
        /// <summary>
        /// 二进制数据
        /// </summary>
        Binary,
        /// <summary>
        /// 文本在POST方式作为Body传递
        /// </summary>
        Text
    }
}
