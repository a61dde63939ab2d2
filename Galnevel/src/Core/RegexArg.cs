namespace Galnevel.Core
{
    /// <summary>表示基本的正则表达式参数表</summary>
    public struct RegexArg
    {
        /// <summary>文本参数</summary>
        public string Argument;

        /// <summary>正则表达式</summary>
        public string Value;
    }
}
