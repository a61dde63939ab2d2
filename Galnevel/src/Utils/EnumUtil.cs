/*
 * Reflection helpers for enums and attribute-tagged static fields. They look up an enum value by
 * name and build name-keyed maps of members that carry an attribute T, holding either the first
 * such attribute or the member's value. Members are found by name through Enum.GetNames and
 * Type.GetField, then filtered with GetCustomAttributes, inherited attributes included.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Galnevel.Core;

namespace Galnevel.Utils
{
    public class EnumUtil
    {
        /// <summary>
        /// Compares names exactly, case included, and returns default(T), the enum's zero value,
        /// when none matches instead of throwing.
        /// </summary>
        public static T GetValue<T>(string name)
        {
            Type type = typeof(T);
            Array list = Enum.GetValues(type);

            foreach (object val in list)
            {
                if (Enum.GetName(type, val).Equals(name))
                {
                    return (T)val;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Unlike the enum methods, this works on any type's public static fields, constants
        /// included. Each field with at least one T attribute maps to its value when
        /// returnValueInstead is true, and otherwise to the first T found.
        /// </summary>
        public static Dictionary<string, object> FieldsRestrictTo<T>(Type t, bool returnValueInstead) where T : Attribute
        {
            Type attType = typeof(T);
            Dictionary<string, object> ret = new Dictionary<string, object>();
            FieldInfo[] fields = t.GetFields(BindingFlags.Public | BindingFlags.Static);
            foreach (FieldInfo field in fields)
            {
                object[] attrs = field.GetCustomAttributes(attType, true);
                if (attrs != null && attrs.Length > 0)
                {
                    if (returnValueInstead)
                    {
                        ret.Add(field.Name, field.GetValue(null));
                    }
                    else
                    {
                        ret.Add(field.Name, attrs[0] as T);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Every enum name is visited, so tagged members that share a value each get their own
        /// entry.
        /// </summary>
        public static Dictionary<string, T> EnumListRestrictTo<T>(Type t) where T : Attribute
        {
            Dictionary<string, T> ret = new Dictionary<string, T>();
            Type attType = typeof(T);
            string[] fields = Enum.GetNames(t);
            foreach (string fieldName in fields)
            {
                FieldInfo field = t.GetField(fieldName, BindingFlags.Public |
                    BindingFlags.Instance | BindingFlags.Static);
                object[] attrs = field.GetCustomAttributes(attType, true);
                if (attrs != null && attrs.Length > 0)
                {
                    ret.Add(fieldName, attrs[0] as T);
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns null when GetEnumField finds no T.
        /// </summary>
        public static T GetEnumFieldAttribute<T>(object arg) where T : Attribute
        {
            return GetEnumField<T>(arg).Value;
        }

        /// <summary>
        /// Finds arg's name, then its field, and returns the name with the first T attribute. When
        /// the member has no T, or arg matches no single name, as with a combined flag value, it
        /// returns (string.Empty, null).
        /// </summary>
        public static KeyValuePair<string, T> GetEnumField<T>(object arg) where T : Attribute
        {
            Type attType = typeof(T);
            Type t = arg.GetType();

            string name = Enum.GetName(t, arg);
            string[] fields = Enum.GetNames(t);
            foreach (string fieldName in fields)
            {
                if (fieldName != name) continue;
                FieldInfo field = t.GetField(fieldName, BindingFlags.Public |
                    BindingFlags.Instance | BindingFlags.Static);
                object[] attrs = field.GetCustomAttributes(attType, true);
                if (attrs != null && attrs.Length > 0)
                {
                    return new KeyValuePair<string, T>(fieldName, attrs[0] as T);
                }
            }
            return new KeyValuePair<string, T>(string.Empty, default(T));
        }

        /// <summary>
        /// With returnValueInstead the map holds the boxed enum member, and otherwise the first T
        /// attribute.
        /// </summary>
        public static Dictionary<string, object> EnumListRestrictTo<T>(Type t, bool returnValueInstead)
            where T : Attribute
        {
            Dictionary<string, object> ret = new Dictionary<string, object>();
            Type attType = typeof(T);
            string[] fields = Enum.GetNames(t);
            foreach (string fieldName in fields)
            {
                FieldInfo field = t.GetField(fieldName, BindingFlags.Public |
                    BindingFlags.Instance | BindingFlags.Static);
                object[] attrs = field.GetCustomAttributes(attType, true);
                if (attrs != null && attrs.Length > 0)
                {
                    if(returnValueInstead)
                    {
                        ret.Add(fieldName, field.GetValue(null));
                    }
                    else
                    {
                        ret.Add(fieldName, attrs[0] as T);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Maps each enum name to its value passed through Vu.To&lt;T&gt;. The enum must have no
        /// two members with the same value, since GetName returns the same name for both copies
        /// from GetValues and Add then throws.
        /// </summary>
        public static Dictionary<string, T> GetEnumFields<T>(Type t)
        {
            Array array = Enum.GetValues(t);
            Dictionary<string, T> ret = new Dictionary<string, T>();
            foreach (object o in array)
            {
                ret.Add(Enum.GetName(t, o), Vu.To<T>(o));
            }
            return ret;
        }
    }
}
