using System.Web;
using Galnevel.Web.Route;

namespace Example
{
	/// <summary>
	/// The example's own validator: a request that its rule matches is answered by its own
	/// handler factory, which writes back the path it was given.
	/// </summary>
	public class EchoValidator : RuleValidator
	{
		public override IHttpHandlerFactory GetHandlerFactory ()
		{
			return new EchoHandlerFactory ();
		}
	}

	public class EchoHandlerFactory : IHttpHandlerFactory, IHttpHandler
	{
		string url;

		public IHttpHandler GetHandler (HttpContext context, string requestType, string url, string pathTranslated)
		{
			this.url = url;
			return this;
		}

		public void ReleaseHandler (IHttpHandler handler)
		{
		}

		public bool IsReusable {
			get { return false; }
		}

		public void ProcessRequest (HttpContext context)
		{
			context.Response.ContentType = "text/plain";
			context.Response.Write ("echo: " + url);
		}
	}
}
