// Stand-in for the two servers the app calls: the district directory (GetVelneVoHostsService) and a
// district's web API (VelneVoService). One program on one port: `S360Server PORT`, bound to 127.0.0.1.
// Data is seeded from seed.json (or the file named by S360_SEED); saves stay in memory.
// Token lifetime in seconds: S360_TOKEN_SECONDS (default 3600).
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Student360Mobile.Stubs.Server
{
    public class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            Start(port).WaitForShutdown();
        }

        /// <summary>The store of the server started last (the tests read what was saved from it).</summary>
        public static Store LastStore { get; private set; }

        /// <summary>Starts the server in the background (the tests start it in their own process).</summary>
        public static WebApplication Start(int port)
        {
            var builder = WebApplication.CreateBuilder();
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            builder.Logging.ClearProviders();
            var app = builder.Build();
            var seed = Environment.GetEnvironmentVariable("S360_SEED") ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
            var routes = new Routes(LastStore = new Store(seed));
            app.Run(ctx => routes.Handle(ctx));
            app.Start();
            Console.WriteLine($"listening on http://127.0.0.1:{port}/");
            return app;
        }
    }

    /// <summary>Raw text reply, sent as is (not JSON-encoded).</summary>
    public record Raw(string Text);

    /// <summary>Reply with a status code other than 200.</summary>
    public record Reply(int Status, object Body);

    /// <summary>Who may call a route: anybody, the directory's lookup token, or a signed-in user.</summary>
    public enum Auth { None, Lookup, User }

    /// <summary>One request as the handlers see it.</summary>
    public class Req
    {
        public HttpContext Http;
        public Store S;
        public JObject User;
        public string Body;

        public string Q(string key) => Http.Request.Query[key].ToString();
        public int I(string key) => int.TryParse(Q(key), out var v) ? v : 0;
        public bool B(string key) => bool.TryParse(Q(key), out var v) && v;
        public JToken Json => string.IsNullOrWhiteSpace(Body) ? new JArray() : JToken.Parse(Body);
        public int[] Ids => Json.Select(t => (int)t).ToArray();
        public DateTime D(string key) => Store.ParseDate(Q(key)) ?? S.Today;
        public int UserId => (int)User["Id"];
        public int UserType => (int)User["UserType"];
        public string BaseUrl => $"{Http.Request.Scheme}://{Http.Request.Host}/";
    }

    public partial class Routes
    {
        readonly Store S;
        readonly Dictionary<string, (Func<Req, object> Handler, Auth Auth)> map = new Dictionary<string, (Func<Req, object>, Auth)>();

        public Routes(Store store)
        {
            S = store;
            Directory();
            Login();
            Years();
            Students();
            Announcements();
            Home();
            Staff();
            Portals();
            Money();
            Household();
            Lookups();
            Registration();
            Forms();
            StaffWork();
            Frma();
            Referrals();
        }

        void Get(string path, Func<Req, object> h, Auth auth = Auth.User) => map["GET " + path.ToLowerInvariant()] = (h, auth);
        void Post(string path, Func<Req, object> h, Auth auth = Auth.User) => map["POST " + path.ToLowerInvariant()] = (h, auth);

        public async Task Handle(HttpContext ctx)
        {
            var path = Regex.Replace(ctx.Request.Path.Value ?? "", "/+", "/").Trim('/').ToLowerInvariant();
            // The V9 district is this same server under the prefix v9/.
            var v9 = path.StartsWith("v9/");
            if (v9)
                path = path.Substring(3);
            if (path.StartsWith("appapi/velnevo/"))
                path = path.Substring("appapi/velnevo/".Length);
            var key = ctx.Request.Method + " " + path;
            if (!map.TryGetValue(key, out var route))
            {
                Console.Error.WriteLine($"unhandled: {ctx.Request.Method} {ctx.Request.Path}{ctx.Request.QueryString}");
                ctx.Response.StatusCode = 404;
                return;
            }

            var req = new Req { Http = ctx, S = S, Body = await new StreamReader(ctx.Request.Body).ReadToEndAsync() };
            var auth = ctx.Request.Headers.Authorization.ToString();
            var token = auth.StartsWith("Bearer", StringComparison.OrdinalIgnoreCase) ? auth.Substring(6).Trim() : "";
            object result;
            lock (S)
            {
                S.V9 = v9;
                var session = S.Find(token);
                if (session != null && session.UserId > 0)
                    req.User = S.User(session.UserId);
                if ((route.Auth == Auth.Lookup && (session == null || session.UserId != 0)) || (route.Auth == Auth.User && req.User == null))
                    result = new Reply(401, new JObject { ["Message"] = "Authorization has been denied for this request." });
                else
                    result = route.Handler(req);
            }

            if (result is Reply reply)
            {
                ctx.Response.StatusCode = reply.Status;
                result = reply.Body;
            }
            if (result == null)
                return;
            if (result is Raw raw)
            {
                ctx.Response.ContentType = "text/plain; charset=utf-8";
                await ctx.Response.WriteAsync(raw.Text);
                return;
            }
            var json = result as JToken ?? JToken.FromObject(result);
            ctx.Response.ContentType = "application/json; charset=utf-8";
            await ctx.Response.WriteAsync(Strip(json.DeepClone()).ToString(Formatting.None));
        }

        /// <summary>Drops the store's own bookkeeping fields (names starting with "_") from a reply.</summary>
        static JToken Strip(JToken t)
        {
            if (t is JObject o)
                foreach (var p in o.Properties().ToList())
                    if (p.Name.StartsWith("_")) p.Remove(); else Strip(p.Value);
            else if (t is JArray a)
                foreach (var c in a) Strip(c);
            return t;
        }
    }
}
