/*
 * Hands out one CookieContainer shared by the whole process. It is created under a static lock on
 * the first read of CookieJar, so every caller gets the same jar.
 */
using System.Net;

namespace Galnevel.Net.Http
{
    public class CookieProvider
    {
        static object lockobj = new object();
        private static CookieContainer cookieJar ;
        public static CookieContainer CookieJar
        {
            get
            {
                lock (lockobj)
                {
                    if (cookieJar == null)
                    { 
                        cookieJar = new CookieContainer(); 
                    }
                }
                
                return cookieJar;
            }
        }
    }
}
