/*
 * String tags naming kinds of value, from text and numbers to images, binary data and streams.
 * Each tag's value is its constant text, not its field name.
 */
using System;

namespace Galnevel.Core
{
    public class ValueTypes
    {
        public const string String = "STRING";
        public const string Bool = "BOOL";
        public const string Int = "INT";
        public const string Long = "LONG";
        public const string Double = "DOUBLE";
        public const string Image = "IMAGE";
        public const string Binary = "BIANRY";
        public const string Stream = "STREAM";
    }
}
