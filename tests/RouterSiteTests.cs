using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using Galnevel.Web.Route.Cfg;
using Xunit;

namespace Galnevel.Tests
{
    /// <summary>
    /// Runs in the example site's own ASP.NET app domain: one request through the whole pipeline.
    /// </summary>
    public class SiteHost : MarshalByRefObject
    {
        /// <summary>
        /// Copies the example site, with its bin/, to a new folder and hosts it.
        /// </summary>
        public static SiteHost Create()
        {
            var here = AppDomain.CurrentDomain.BaseDirectory;
            var site = Path.Combine(Path.GetTempPath(), "galnevel-site-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(site, "bin"));
            foreach (var file in Directory.GetFiles(Path.Combine(here, "site")))
                File.Copy(file, Path.Combine(site, Path.GetFileName(file)));
            foreach (var name in new[] { "Galnevel.dll", "Galnevel.Web.Route.dll", "Example.dll", "Galnevel.Tests.dll" })
                File.Copy(Path.Combine(here, name), Path.Combine(site, "bin", name));
            return (SiteHost)ApplicationHost.CreateApplicationHost(typeof(SiteHost), "/", site);
        }

        public string Get(string page, string query)
        {
            var output = new StringWriter();
            HttpRuntime.ProcessRequest(new WholePathRequest(page, query, output));
            return output.ToString();
        }

        /// <summary>
        /// Keeps the whole page path as the file path, as a web server hands it over, where
        /// SimpleWorkerRequest would split all after the first folder off as path info.
        /// </summary>
        private class WholePathRequest : SimpleWorkerRequest
        {
            public WholePathRequest(string page, string query, TextWriter output)
                : base(page, query, output)
            {
            }

            public override string GetFilePath()
            {
                return GetUriPath();
            }

            public override string GetPathInfo()
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The router configuration that the site has cached, as XML.
        /// </summary>
        public string CachedRouterXml()
        {
            return ((RouterConfiguration)HttpRuntime.Cache[RouterConfiguration.cCacheKey]).ToXml();
        }

        /// <summary>
        /// Loads a router file under a context of this site, changes a property, then disposes it.
        /// </summary>
        public void ChangeAndDispose(string file)
        {
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("", "", TextWriter.Null));
            var config = new RouterConfiguration();
            config.Config(file);
            config.SetProperty("max", 6);
            config.Dispose();
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    public class SiteFixture
    {
        public SiteHost Host { get; private set; }

        public SiteFixture()
        {
            Host = SiteHost.Create();
        }
    }

    public class RouterSiteTests : IClassFixture<SiteFixture>
    {
        private readonly SiteHost host;

        public RouterSiteTests(SiteFixture fixture)
        {
            host = fixture.Host;
        }

        [Fact]
        public void ModuleLoadsRouterFileAtStart()
        {
            host.Get("product.aspx", "id=1");
            var xml = host.CachedRouterXml();
            Assert.Contains("bound=\"localhost;127.0.0.1\"", xml);
            Assert.Contains("validator=\"Example.EchoValidator,Example\"", xml);
            Assert.Contains("<property name=\"auto-save\">false</property>", xml);
        }

        [Fact]
        public void RegexRuleIsAnsweredByTargetPage()
        {
            var page = host.Get("product/42", "");
            Assert.Contains("Product id: 42", page);
        }

        [Fact]
        public void RewriteKeepsRequestQuery()
        {
            var page = host.Get("product/9", "x=1");
            Assert.Contains("Product id: 9", page);
            Assert.Contains("x: 1", page);
        }

        [Fact]
        public void ValidatorRuleIsAnsweredByValidatorFactory()
        {
            Assert.Equal("echo: /echo/hello.aspx", host.Get("echo/hello.aspx", ""));
        }

        [Fact]
        public void PageNoRuleMatchesIsServedAsItself()
        {
            Assert.Contains("Product id: 7", host.Get("product.aspx", "id=7"));
        }
    }
}
