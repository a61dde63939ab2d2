using System;
using System.Web;

namespace Galnevel.Web.Route
{
	/// <summary>
	/// 一个工具类
	/// </summary>
	internal sealed class RouterUtility
	{
		/// <summary>
		/// Same as the overload below, but the derived path and file are discarded.
		/// </summary>
		internal static void RewriteUrl (HttpContext context, string sendToUrl, string subPath)
		{
			string sendToUrlLessQString, filePath;
			RewriteUrl(context, sendToUrl, subPath, out sendToUrlLessQString, out filePath);
		}

		/// <summary>
		/// The query of the current request is appended to the target. For example, target
		/// "/p.aspx?id=3" with request query "x=1" gives path "/p.aspx" and query "id=3&amp;x=1".
		/// </summary>
		internal static void RewriteUrl (HttpContext context, string sendToUrl, string subPath, out string sendToUrlLessQString, out string filePath)
		{
			string tempQueryString;

			// Manually add the querystring of the current request to the new url...
			if (context.Request.QueryString.Count > 0)
				sendToUrl = (sendToUrl.IndexOf('?') != -1) ? sendToUrl + "&" + context.Request.QueryString : sendToUrl + "?" + context.Request.QueryString;

			// Now that we have the new Url, we can determine the sendToUrlLessQString, package up the querystring args,
			// and set up our placeholder string for the file path
			tempQueryString = string.Empty;
			sendToUrlLessQString = sendToUrl;
			// The check is > 0, not >= 0, so a target that starts with '?' is not split and stays
			// whole as the path.
			if (sendToUrl.IndexOf('?') > 0)
			{
				sendToUrlLessQString = sendToUrl.Substring (0, sendToUrl.IndexOf('?'));
				tempQueryString = sendToUrl.Substring (sendToUrl.IndexOf('?') + 1);
			}
			filePath = string.Empty;

			// subPath is prefixed with "/" only when it is non-empty. Then "s" with "/p.aspx" maps
			// "/s/p.aspx".
			filePath = context.Server.MapPath (string.IsNullOrEmpty (subPath) ? sendToUrlLessQString : "/" + subPath + sendToUrlLessQString);

			// Finally, set the context's Request.Url QueryString parameters
			context.RewritePath (sendToUrlLessQString, string.Empty, tempQueryString);
		}
		/// <summary>
		/// 获取一个url
		/// </summary>
		/// <returns>
		/// 可能是访问根的绝对路径
		/// </returns>
		/// <param name='appPath'>
		/// 应用程序虚拟目录
		/// </param>
		/// <param name='url'>
		/// 参考URL
		/// </param>
		internal static string ResolveUrl (string appPath, string url)
		{
			// Examples with appPath "/app": "~" gives "/app", "~/a.aspx" gives "/app/a.aspx", and
			// "~a" gives "/app/a". With appPath "/": "~/a.aspx" gives "/a.aspx". URLs without a
			// leading ~ are returned as they are.
			if (url.Length == 0 || url[0] != '~')
				return url;          // there is no ~ in the first character position, just return the url
			else {
				if (url.Length == 1)
					return appPath;  // there is just the ~ in the URL, return the appPath
				if (url[1] == '/' || url[1] == '\\') {
					// url looks like ~/ or ~\
					if (appPath.Length > 1) 
						return appPath + "/" + url.Substring (2);
					else
						return "/" + url.Substring (2);
				}else {
					// url looks like ~something
					if (appPath.Length > 1)
						return appPath + "/" + url.Substring (1);
					else
						return appPath + url.Substring (1);
				}
			}
		}
	}
}
