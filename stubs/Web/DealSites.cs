// Stand-in for the group-buying sites seeded in Helper/src/MainViewModel.cs LoadData: each site's
// feed at its address, rendered from deals.xml in the format Helper/src/Download.cs reads (the
// standard urlset feed, its 大众点评团 variant, or the Meituan feed), and the deal images.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Http;

namespace StubWeb
{
    public static class DealSites
    {
        static readonly XElement Data = XElement.Load(Resource("deals.xml"));
        static readonly byte[] Image = ReadAll(Resource("deal.png"));

        static Stream Resource(string name)
        {
            return typeof(DealSites).Assembly.GetManifestResourceStream(name);
        }

        static byte[] ReadAll(Stream s)
        {
            MemoryStream m = new MemoryStream();
            s.CopyTo(m);
            return m.ToArray();
        }

        /// <summary>
        /// Answers a request to a deal site's host: its feed, a deal image under /images/, else 404.
        /// </summary>
        public static Task Handle(HttpContext context)
        {
            string host = context.Request.Host.Host.ToLowerInvariant();
            string path = context.Request.Path.Value ?? "/";
            foreach (XElement site in Data.Elements("site"))
            {
                Uri url = new Uri((string)site.Attribute("url"));
                if (url.Host != host)
                    continue;
                if (path.StartsWith("/images/"))
                    return Write(context, "image/png", Image);
                string city = context.Request.Query["city"];
                if (path == url.AbsolutePath) { }
                else if (url.AbsolutePath.EndsWith("/") && path.StartsWith(url.AbsolutePath))
                    city = path.Substring(url.AbsolutePath.Length);
                else
                    continue;
                if (site.Attribute("status") != null)
                {
                    context.Response.StatusCode = (int)site.Attribute("status");
                    return Task.CompletedTask;
                }
                IEnumerable<XElement> deals = Deals(city);
                string name = (string)site.Attribute("name");
                XElement feed = (string)site.Attribute("format") == "meituan" ? Meituan(name, host, deals) : Standard(name, (string)site.Attribute("format") == "dianping", host, deals);
                return Write(context, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + feed));
            }
            context.Response.StatusCode = 404;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The deals of a city, given by name (上海) or ename (shanghai), with the nationwide ones; all
        /// deals when no city is given.
        /// </summary>
        public static IEnumerable<XElement> Deals(string city)
        {
            if (string.IsNullOrEmpty(city))
                return Data.Elements("deal");
            string name = Data.Elements("city").Where(c => (string)c.Attribute("ename") == city).Select(c => (string)c.Attribute("name")).FirstOrDefault() ?? city;
            return Data.Elements("deal").Where(d => (string)d.Attribute("city") == name || (string)d.Attribute("city") == "全国");
        }

        static XElement Standard(string site, bool dianping, string host, IEnumerable<XElement> deals)
        {
            return new XElement("urlset", deals.Select(d => new XElement("url",
                new XElement("loc", "http://" + host + "/deal/" + (string)d.Attribute("id")),
                new XElement("data",
                    new XElement("display",
                        new XElement("website", site),
                        new XElement("siteurl", "http://" + host),
                        new XElement("city", (string)d.Attribute("city")),
                        new XElement("title", dianping ? (string)d.Attribute("shop") : Title(site, d)),
                        dianping ? new XElement("description", Title(site, d)) : null,
                        new XElement("image", ImageUrl(host, d)),
                        new XElement("startTime", (string)d.Attribute("start")),
                        new XElement("endTime", (string)d.Attribute("end")),
                        new XElement("value", (string)d.Attribute("value")),
                        new XElement("price", (string)d.Attribute("price")),
                        new XElement("rebate", Rebate(d)),
                        new XElement("bought", (string)d.Attribute("bought")),
                        d.Element("detail") != null ? new XElement("detail", d.Element("detail").Value) : null),
                    new XElement("shops", new XElement("shop",
                        new XElement("name", (string)d.Attribute("shop")),
                        new XElement("tel", (string)d.Attribute("tel")),
                        new XElement("addr", (string)d.Attribute("addr"))))))));
        }

        static XElement Meituan(string site, string host, IEnumerable<XElement> deals)
        {
            return new XElement("response",
                new XElement("site", site),
                new XElement("deals", deals.Select(d => new XElement("data", new XElement("deal",
                    new XElement("deal_id", (string)d.Attribute("id")),
                    new XElement("city_name", (string)d.Attribute("city")),
                    new XElement("deal_url", "http://www.meituan.com/deal/" + (string)d.Attribute("id") + ".html"),
                    new XElement("deal_title", Title(site, d)),
                    new XElement("deal_img", ImageUrl(host, d)),
                    new XElement("start_time", (string)d.Attribute("start")),
                    new XElement("end_time", (string)d.Attribute("end")),
                    new XElement("value", (string)d.Attribute("value")),
                    new XElement("price", (string)d.Attribute("price")),
                    new XElement("rebate", Rebate(d)),
                    new XElement("sales_num", (string)d.Attribute("bought")),
                    d.Element("detail") != null ? new XElement("deal_desc", d.Element("detail").Value) : null)))));
        }

        // Each site sells the deal under its own name, so titles differ from site to site.
        static string Title(string site, XElement d)
        {
            return site + "：" + (string)d.Attribute("title");
        }

        static string ImageUrl(string host, XElement d)
        {
            return "http://" + host + "/images/" + (string)d.Attribute("id") + ".png";
        }

        static string Rebate(XElement d)
        {
            return Math.Round((double)d.Attribute("price") * 10 / (double)d.Attribute("value"), 1).ToString(CultureInfo.InvariantCulture);
        }

        static Task Write(HttpContext context, string type, byte[] body)
        {
            context.Response.ContentType = type;
            context.Response.ContentLength = body.Length;
            return context.Response.Body.WriteAsync(body, 0, body.Length);
        }
    }
}
