// HOOK: placeholder for the Weibo API hosts (api.t.sina.com.cn, api.weibo.cn, weibo.com) that WebServer
// routes here; the Weibo stand-in replaces this file. Until then every Weibo request answers 404.
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace StubWeb
{
    public static class Weibo
    {
        public static Task Handle(HttpContext context)
        {
            context.Response.StatusCode = 404;
            return Task.CompletedTask;
        }
    }
}
