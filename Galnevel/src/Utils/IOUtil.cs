/*
 * Path helpers. Most methods wrap System.IO.Path. MapPath turns a relative path into a physical
 * one through the web server or Env.Root. MakeDir creates a directory and can choose a suffixed
 * name when the directory already exists.
 */
using System;
using System.IO;
using Galnevel.Core;
using System.Web;

namespace Galnevel.Utils
{
    public static class IOUtil
    {
        public static bool IsPathRooted(string path)
        {
            return Path.IsPathRooted(path);
        }

        /// <summary>
        /// Appends the platform directory separator only when it is missing, so "data" becomes
        /// "data\" on Windows and an already terminated path comes back unchanged.
        /// </summary>
        public static string GetWithBackslash(string path)
        {
            if (!path.EndsWith(Path.DirectorySeparatorChar.ToString()))
                path += Path.DirectorySeparatorChar.ToString();
            return path;
        }

        public static string GetFileNameWithoutExtension(string s)
        {
            return Path.GetFileNameWithoutExtension(s);
        }

        public static string GetFileName(string s)
        {
            return Path.GetFileName(s);
        }

        public static string GetDirectoryName(string path)
        {
            return Path.GetDirectoryName(path);
        }

        /// <summary>
        /// Rooted paths pass through unchanged. Otherwise Env.IsWebApp chooses between
        /// Server.MapPath and a plain concatenation with Env.Root, which adds no separator.
        /// </summary>
        public static string MapPath(string path)
        {
            if (Path.IsPathRooted(path))
                return path;
            else
                if(Env.IsWebApp)
                    return HttpContext.Current.Server.MapPath(path);
                else
                    return Env.Root + path;

        }
        
        public static string MakeDir(string dir)
        {
            return MakeDir(dir, false,String.Empty);
        }

        /// <summary>
        /// If dir exists and createByConflict is set with a non-empty suffix, it tries dir_suffix
        /// and recurses until a name is free. With "logs" and "logs_x" present, suffix "x" creates
        /// "logs_x_x". Returns the path used, whether it was created or already existed.
        /// </summary>
        public static string MakeDir(string dir, bool createByConflict, string suffix)
        {
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            else 
            {
                if(createByConflict)
                    if (!String.IsNullOrEmpty(suffix))
                    {
                        dir=MakeDir(dir+"_"+suffix,createByConflict,suffix);
                    }
            }
            return dir;
        }
    }
}
