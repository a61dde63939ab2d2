/*
 * Reads router XML into RouterConfiguration and checks typed properties, which domain a host and
 * port resolve to, writing back with ToXml, and saving on Dispose. The three domains in Xml are
 * ordered on purpose, since lookup takes the first match; Describe flattens what each host
 * resolves to so that two configurations compare as one string.
 */
using System.IO;
using System.Linq;
using System.Xml;
using Galnevel.Web.Route.Cfg;
using Xunit;

namespace Galnevel.Tests
{
    public class RouterConfigurationTests
    {
        private const string Xml = @"<?xml version=""1.0"" encoding=""utf-8"" ?>
<galnevel.web>
  <router-config>
    <!-- shop first -->
    <property name=""max"">5</property>
    <domain name=""shop"" bound=""shop.example;www.shop.example"" port=""80"">
      <rule regex=""~/p/(\d+)"" target=""~/p.aspx?id=$1"" replacement=""a b,c d"" trim=""/"" />
      <!-- validator rule -->
      <rule regex=""~/v/.*"" validator=""Example.EchoValidator,Example"" />
    </domain>
    <domain name=""shop-any-port"" bound=""shop.example"" />
    <domain name=""fallback"" port=""8080"" />
    <property name=""auto-save"">false</property>
  </router-config>
</galnevel.web>";

        private static RouterConfiguration Read(string xml)
        {
            var config = new RouterConfiguration();
            config.Config(XmlReader.Create(new StringReader(xml)));
            return config;
        }

        private static string Describe(RouterConfiguration config, params string[] hosts)
        {
            // Each entry is "host:port", split at the colon; the resolved domain's name, bound,
            // port and every rule's fields are joined.
            return string.Join("|", hosts.Select(h => config.GetRouterDomain(h.Split(':')[0], h.Split(':')[1]))
                .Select(d => d.Name + ":" + d.Bound + ":" + d.Port + ":" + string.Join(",", d.Rules.Select(r =>
                    r.Regex + ">" + r.Target + ">" + r.ReplacementString + ">" + r.Trim + ">" + r.ValidatorName))));
        }

        [Fact]
        public void ReadsDomainsAndProperties()
        {
            var config = Read(Xml);
            Assert.Equal(5, config.GetProperty<int>("max"));
            Assert.Equal(5, config.GetIntProperty("max"));
            Assert.False(config.GetBooleanProperty(RouterKeys.cAutoSave));
            // cEnableFactory does not appear in Xml, so true is its default, while auto-save is
            // read as false from the file.
            Assert.True(config.GetBooleanProperty(RouterKeys.cEnableFactory));

            var shop = config["www.shop.example", "80"];
            Assert.Equal("shop", shop.Name);
            Assert.Equal(@"~/p/(\d+)", shop.Rules[0].Regex);
            // "a b,c d" is split into pairs at commas and into key and value at the space, so key
            // "c" maps to "d".
            Assert.Equal("d", shop.Rules[0].Replacement["c"]);
            // The first rule has no validator attribute and counts as a regex rule; the second
            // names a validator type and does not.
            Assert.True(shop.Rules[0].IsRegexValidator);
            Assert.False(shop.Rules[1].IsRegexValidator);

            var domain = new RouterDomain();
            // Reading the whole document, the RouterDomain picks up the two rules of "shop", each
            // with Host equal to that domain's name.
            domain.ReadXml(XmlReader.Create(new StringReader(Xml)));
            Assert.Equal(new[] { "shop", "shop" }, domain.Rules.Select(r => r.Host));
        }

        [Fact]
        public void FirstMatchingDomainInFileOrderIsChosen()
        {
            var config = Read(Xml);
            // "shop" is bound to port 80, so port 81 falls through to "shop-any-port", which gives
            // no port; the host comparison ignores case.
            Assert.Equal("shop", config["shop.example", "80"].Name);
            Assert.Equal("shop-any-port", config["shop.example", "81"].Name);
            Assert.Equal("shop", config["SHOP.example", "80"].Name);
        }

        [Fact]
        public void HostNoDomainBindsGetsEmptyDomain()
        {
            // Of the three domains none binds this host on port 80, and the result is an
            // empty-named domain with no rules rather than null.
            var domain = Read(Xml)["other.example", "80"];
            Assert.Equal(string.Empty, domain.Name);
            Assert.Empty(domain.Rules);
        }

        [Fact]
        public void BoundStarMatchesAnyHost()
        {
            var config = Read(Xml);
            Assert.Equal("fallback", config["other.example", "8080"].Name);
            Assert.Equal("*", config["other.example", "8080"].Bound);
            // A bound of "*" matches any host, and the empty port given here also matches port
            // "1".
            Assert.True(new RouterDomain("d", "*", "").IsMatch("any.host", "1"));
        }

        [Fact]
        public void ToXmlReadsBackTheSame()
        {
            var config = Read(Xml);
            var again = Read(config.ToXml());
            // The hosts cover every domain plus the no-match case, so the round trip must keep
            // rule fields and the empty result alike.
            string[] hosts = { "shop.example:80", "shop.example:81", "x:8080", "x:80" };
            Assert.Equal(Describe(config, hosts), Describe(again, hosts));
            Assert.Equal("5", again.GetProperty("max"));
            Assert.False(again.GetBooleanProperty(RouterKeys.cAutoSave));
        }

        [Fact]
        public void DisposeWritesFileBackOnlyWithAutoSave()
        {
            // ChangeAndDispose runs in the hosted site's app domain under a request context and
            // sets "max" to 6 before Dispose. With auto-save true the file changes and reads back
            // 6; with false it stays exactly the same and still holds 5.
            var host = SiteHost.Create();
            foreach (var autoSave in new[] { "true", "false" })
            {
                var file = Path.GetTempFileName();
                var xml = Xml.Replace(">false<", ">" + autoSave + "<");
                File.WriteAllText(file, xml);
                host.ChangeAndDispose(file);
                var saved = File.ReadAllText(file);
                Assert.Equal(autoSave == "true", saved != xml);
                Assert.Equal(autoSave == "true" ? 6 : 5, Read(saved).GetIntProperty("max"));
            }
        }
    }
}
