// Part of the server stand-in (see Program.cs): the district directory and /token (directory
// lookup login and the district's password / Google sign-in).
using System.Text;
using Microsoft.AspNetCore.WebUtilities;
using Newtonsoft.Json.Linq;

namespace Student360Mobile.Stubs.Server
{
    public partial class Routes
    {
        void Directory()
        {
            // The body is form text whatever the Content-Type says.
            Post("token", r =>
            {
                var form = QueryHelpers.ParseQuery(r.Body);
                string F(string k) => form.TryGetValue(k, out var v) ? v.ToString() : "";
                var dir = (JObject)S.Db["directory"];
                if (F("grant_type") == "password" && F("username") == (string)dir["user"] && F("password") == (string)dir["password"])
                {
                    var lookup = S.Issue(0, out var ls);
                    return new JObject { ["access_token"] = lookup, ["token_type"] = "bearer", ["expires_in"] = S.Lifetime, ["client_id"] = "directory",
                        ["issued"] = Store.Iso(DateTime.Now), ["expires"] = Store.Iso(ls.Expires.ToLocalTime()) };
                }

                JObject user = null;
                if (F("grant_type") == "password")
                {
                    user = S.T("users").FirstOrDefault(u => string.Equals((string)u["UserName"], F("username"), StringComparison.OrdinalIgnoreCase)
                        && (string)u["_password"] == F("password"));
                    // Separate staff / parent / student logins only on a V9 district; V10 sends scope 1 for everybody.
                    if (user != null && !S.V10 && F("scope") != ((int)user["UserType"]).ToString())
                        user = null;
                }
                else if (F("grant_type") == "google_oAuth")
                {
                    var email = GoogleEmail(F("idToken"));
                    user = S.T("users").FirstOrDefault(u => string.Equals((string)u["Email"], email, StringComparison.OrdinalIgnoreCase)
                        && (S.V10 || F("userType") == ((int)u["UserType"]).ToString()));
                }
                if (user == null)
                    return new Reply(400, new JObject { ["error"] = "invalid_grant", ["error_description"] = "The user name or password is incorrect." });

                var token = S.Issue((int)user["Id"], out var s);
                return new JObject
                {
                    ["access_token"] = token, ["token_type"] = "bearer", ["expires_in"] = S.Lifetime, ["as:client_id"] = "S360Mobile",
                    ["userName"] = user["UserName"], ["firstName"] = user["FirstName"], ["lastName"] = user["LastName"],
                    ["userType"] = user["UserType"].ToString(), ["userId"] = user["Id"].ToString(), ["studentId"] = ((int?)user["StudentId"] ?? 0).ToString(),
                    [".issued"] = DateTime.UtcNow.ToString("R"), [".expires"] = s.Expires.ToString("R"),
                };
            }, Auth.None);

            Get("api/District/GetAllDistricts", r => new JArray(S.T("districts").Select(d => District(r, d))), Auth.Lookup);
            Get("api/District/GetDistrictByNumber", r =>
            {
                var d = S.T("districts").FirstOrDefault(x => (int)x["HostId"] == r.I("DistrictNumber"));
                return d == null ? null : District(r, d);
            }, Auth.Lookup);
            Get("api/District/GetCurrentVersion", r => S.Db["currentVersion"], Auth.Lookup);
        }

        /// <summary>A district with no AuthUrl of its own is served by this server, at the address the caller used (a "_v9" one under v9/).</summary>
        static JObject District(Req r, JObject d)
        {
            var o = (JObject)d.DeepClone();
            if (string.IsNullOrEmpty((string)o["AuthUrl"]))
                o["AuthUrl"] = o["ServiceUrl"] = o["PortalUrl"] = r.BaseUrl + ((bool?)d["_v9"] == true ? "v9/" : "");
            return o;
        }

        /// <summary>The Google stand-in's id token: a JWT whose payload holds "email", or the e-mail address itself.</summary>
        static string GoogleEmail(string idToken)
        {
            var parts = idToken.Split('.');
            if (parts.Length != 3)
                return idToken;
            try
            {
                var p = parts[1].Replace('-', '+').Replace('_', '/');
                return (string)JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(p.PadRight(p.Length + (4 - p.Length % 4) % 4, '='))))["email"];
            }
            catch (Exception)
            {
                return idToken;
            }
        }
    }
}
