namespace Galnevel.Core
{
    /// <summary>表示异常级别</summary>
    public enum ExceptionLevel
    {
        /// <summary>基本异常</summary>
        Base = 0,

        /// <summary>授权异常</summary>
        Authorization = 1,

        /// <summary>要求输入认证异常</summary>
        RequireCredential = 2,
    }

    /// <summary>表示反射目标成员</summary>
    public enum ReflectMember : byte
    {
        /// <summary>所有成员</summary>
        All = byte.MaxValue,

        /// <summary>字段</summary>
        Fields = 1,

        /// <summary>属性</summary>
        Properties = 2,
    }

    /// <summary>表示是或否</summary>
    public enum YesOrNo : byte
    {
        /// <summary>是</summary>
        Yes = 0,

        /// <summary>否</summary>
        No = 1,
    }

    /// <summary>表示真或假</summary>
    public enum TrueOrFalse : byte
    {
        /// <summary>假</summary>
        False = 0,

        /// <summary>真</summary>
        True = 1,
    }
}
