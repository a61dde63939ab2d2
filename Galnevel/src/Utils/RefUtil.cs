/*
 * Reflection helpers for building short type names, creating objects and calling methods by name
 * through Type.InvokeMember, and setting fields or properties from loosely typed values. They also
 * list static fields or enum members that carry a given attribute. Every Evaluate overload ends in
 * one that converts the value with Convert.ChangeType to the member's type. Vu converts the listed
 * values, and IOUtil supplies the file name for ExecuteAssemblyFileName.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Galnevel.Core;

namespace Galnevel.Utils
{
    public class RefUtil
    {
        public static string GetShortAssemblyQualifiedName(object obj)
        {
            return GetShortAssemblyQualifiedName(obj.GetType());
        }

        /// <summary>
        /// Joins the type's full name and the assembly's simple name (the text before the first
        /// comma of Assembly.FullName) with a bare comma, so type N.T in assembly "Lib, Version=…"
        /// gives "N.T,Lib".
        /// </summary>
        public static string GetShortAssemblyQualifiedName(Type type)
        {
            return String.Join(",",
                    new string[] { 
                        type.FullName, 
                        type.Assembly.FullName.Substring(0, type.Assembly.FullName.IndexOf(','))
                    });
        }

        /// <summary>
        /// Picks a public or non-public instance constructor whose parameters match args, so
        /// private constructors can be used.
        /// </summary>
        public static object CreateObject(Type type,params object[] args)
        {
            try
            {

                return type.InvokeMember(null, BindingFlags.Public | BindingFlags.NonPublic //调用公有非公有方法
                   | BindingFlags.Instance | BindingFlags.CreateInstance, null, null, args);
            }
            catch (TargetInvocationException ex)
            {
                throw ex;
            }
        }

        public static object Invoke<T>(string method, params object[] args)
        { 
            return Invoke(typeof(T),method,args);
        }

        /// <summary>
        /// The target passed is null, so only a static method named method can actually be invoked.
        /// </summary>
        public static object InvokeStatic(Type type, string method, params object[] args)
        {
            return type.InvokeMember(method,
                BindingFlags.Public | BindingFlags.Static | BindingFlags.InvokeMethod
               | BindingFlags.Instance , null, null, args);
        }

        /// <summary>
        /// Creates a new instance through the parameterless constructor, public or not, and calls
        /// the public instance method on that instance; no existing object is involved.
        /// </summary>
        public static object Invoke(Type type, string method, params object[] args)
        {
            try
            {

                object myobj = type.InvokeMember(null, BindingFlags.Public | BindingFlags.NonPublic //调用公有非公有方法
                   | BindingFlags.Instance | BindingFlags.CreateInstance, null, null, null);// 调用类的默认不带参数构造函数创建实例

                return type.InvokeMember
                    (method, BindingFlags.Public | BindingFlags.InvokeMethod
                    | BindingFlags.Instance , null, myobj, args);//传递实例对象以调用其方法
            }
            catch (TargetInvocationException ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Calls a public instance method on the given object; args must match the parameters of
        /// one overload.
        /// </summary>
        public static object Invoke(object obj, string method, params object[] args)
        {
            Type type = obj.GetType();
            //args[]是需要传入所调用方法的参数, 若无须参数则不需要传

            try
            {

                return type.InvokeMember(method, 
                    BindingFlags.Public | BindingFlags.InvokeMethod
                    | BindingFlags.Instance, null, obj,args );//传递实例对象以调用其方法
            }
            catch (TargetInvocationException ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the field's value as text from ToString rather than the value itself. The field
        /// may be public or non-public, and reading with a null target suits static fields.
        /// </summary>
        public  static object  GetStaticField(Type type,string filed) 
        {
            return type.GetField(filed, BindingFlags.NonPublic 
                | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).GetValue(null).ToString();
        }

        /// <summary>
        /// 调用引用当前编译程序集的程序集
        /// </summary>
        public static string ExecuteAssemblyFileName
        {
            // GetCallingAssembly here gives the assembly that called this getter; the file name is
            // lower-cased.
            get { return IOUtil.GetFileName(Assembly.GetCallingAssembly().Location).ToLower(); }
        }

        /// <summary>
        /// 调用引用当前编译程序集的程序集的名字
        /// </summary>
        public static string ExecuteAssemblyFullName
        {
            get { return Assembly.GetCallingAssembly().FullName; }
        }

        //这是一个可以调用对象中私有方法的方法。  
        public static object InvokePrivateMethod(object obj, string method, params object[] args)
        {
            try
            {
                Type type = obj.GetType();
                return type.InvokeMember(method, BindingFlags.Instance | BindingFlags.NonPublic, null,
                    obj, args);  //传递实例对象以调用其方法
            }
            catch (TargetInvocationException ex)
            {
                throw ex;
            }
        }

        public static void Evaluate(object target, object[] tuple, string[] aliases)
        {
            Evaluate(target,tuple,aliases,ReflectMember.All);
        }

        /// <summary>
        /// The arrays pair up by index, with tuple[i] going to the member named aliases[i];
        /// differing lengths throw before anything is set.
        /// </summary>
        public static void Evaluate(object target, object[] tuple, string[] aliases,ReflectMember member)
        {
            if (!(tuple.Length == aliases.Length))
                throw new Exception("传入的参数[tuples][aliases]的长度不一致！");
            for (int i = 0; i < aliases.Length; i++)
            {
                Evaluate(target,tuple[i],aliases[i],member);
            }
        }

        public static void Evaluate(object target, object value, string property)
        {
            Evaluate(target, value, property, ReflectMember.All);
        }

        /// <summary>
        /// Fields are tried first and then properties. Each is tried only when its flag is in
        /// member, and only public instance members count; a missing name is skipped silently.
        /// </summary>
        public static void Evaluate(object target, object value, string memberName,ReflectMember member)
        {
            Type t = target.GetType();

            if ((member & ReflectMember.Fields) == ReflectMember.Fields)
            {
                FieldInfo fi =
                    t.GetField(memberName,
                    (BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetField));
                if (fi != null)
                {
                    // Convert.ChangeType turns "42" into 42 for an int member, but it throws for
                    // null into a value type and for nullable member types.
                    fi.SetValue(target, Convert.ChangeType(value, fi.FieldType));
                }
            }

            if ((member & ReflectMember.Properties) == ReflectMember.Properties)
            {
                PropertyInfo pi =
                    t.GetProperty(memberName,
                        (BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty));
                if (pi != null)
                {
                    pi.SetValue(target, Convert.ChangeType(value, pi.PropertyType), null);
                }
            }
        }

        /// <summary>
        /// Maps field names to their first T attribute; Vu.ToDic passes the attributes through
        /// unchanged because each is already a T.
        /// </summary>
        public static Dictionary<string, T> FieldsRestrictTo<T>(Type t) where T : Attribute
        {
            return Vu.ToDic<string,object,string,T>(FieldsRestrictTo<T>(t, false));
        }

        /// <summary>
        /// Scans the public static fields of t, looking up attributes with inheritance. Each field
        /// with at least one T maps to its current value or to its first T instance.
        /// </summary>
        public static Dictionary<string, object> FieldsRestrictTo<T>(Type t, bool returnValueInstead) where T : Attribute
        {
            Type r = typeof(T);
            Dictionary<string, object> d = new Dictionary<string, object>();

            foreach (FieldInfo field in t.GetFields(BindingFlags.Static | BindingFlags.Public))
            {
                object[] attribs = field.GetCustomAttributes(r, true);
                if (attribs != null && attribs.Length > 0)
                {
                    if (returnValueInstead)
                    {
                        d.Add(field.Name, field.GetValue(null));
                    }
                    else
                    {
                        d.Add(field.Name, attribs[0] as T);
                    }
                }
            }

            return d;
        }

        /// <summary>
        /// Maps each enum name to its value converted by Vu.To, so an enum with Red = 1 gives Red
        /// mapped to 1 for EnumList&lt;int&gt;. Members that share one value yield the same name
        /// twice, and Add then throws.
        /// </summary>
        public static Dictionary<string, T> EnumList<T>(Type t)
        {
            Dictionary<string, T> d = new Dictionary<string, T>();
            foreach (var item in Enum.GetValues(t))
            {
                d.Add(Enum.GetName(t, item), Vu.To<T>(item));
            }
            return d;
        }

        /// <summary>
        /// Walks names rather than values, so members that share a value are each listed; only
        /// members carrying T are kept, each mapped to its first T attribute.
        /// </summary>
        public static Dictionary<string, T> EnumListRestrictTo<T>(Type t) where T : Attribute
        {
            Dictionary<string, T> d = new Dictionary<string, T>();

            Type r = typeof(T);
            foreach (var item in Enum.GetNames(t))
            {
                FieldInfo field = t.GetField(item, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
                object[] attribs = field.GetCustomAttributes(r, true);
                if (attribs != null && attribs.Length > 0)
                {
                    d.Add(item, attribs[0] as T);
                }
            }
            return d;
        }

        /// <summary>
        /// Same walk, but returnValueInstead maps each kept name to its boxed enum value instead of
        /// the attribute.
        /// </summary>
        public static Dictionary<string, object> EnumListRestrictTo<T>(Type t, bool returnValueInstead) where T : Attribute
        {
            Dictionary<string, object> d = new Dictionary<string, object>();

            Type r = typeof(T);
            foreach (var item in Enum.GetNames(t))
            {
                FieldInfo field = t.GetField(item, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
                object[] attribs = field.GetCustomAttributes(r, true);
                if (attribs != null && attribs.Length > 0)
                {
                    if (returnValueInstead)
                    {
                        d.Add(item, field.GetValue(null));
                    }
                    else
                    {
                        d.Add(item, attribs[0] as T);
                    }
                }
            }
            return d;
        }
    }
}
