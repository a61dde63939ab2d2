/*
 * An abstract HTTP module that, once Init is called, passes each request's path and application to
 * a subclass's Rewrite during the authorization stage.
 */
using System;
using System.Web;

namespace Galnevel.Web.Route
{
	public abstract class BaseModuleRedirector : IHttpModule
	{	
		#region IHttpModule 成员

		public virtual void Init (HttpApplication app)
		{
			app.AuthorizeRequest += BaseModuleRewriter_AuthorizeRequest;
		}

		public virtual void Dispose ()
		{
			
		}

		#endregion
		
		protected abstract void Rewrite (string requestedPath, HttpApplication app);	
		
		protected virtual void BaseModuleRewriter_AuthorizeRequest (object sender, EventArgs e)
		{
			// The sender of AuthorizeRequest is the HttpApplication that Init attached this
			// handler to.
			HttpApplication app = (HttpApplication)sender;
			
			// Call the rewrite member, and pass on the requestedPath
			this.Rewrite (app.Request.Path, app);
		}
	}
}
