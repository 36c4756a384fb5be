// Part of the server stand-in (see Program.cs): district settings, the signed-in user, login
// bookkeeping, password change and the support-admin access audit.
using Newtonsoft.Json.Linq;

namespace Student360Mobile.Stubs.Server
{
    public partial class Routes
    {
        void Login()
        {
            Get("Student/GetLoginDistrictSettings", r => S.Settings, Auth.None);
            Get("Student/GetCopyrightYear", r => new Raw(((int?)S.Db["copyrightYear"] ?? S.Today.Year).ToString()), Auth.None);

            Get("Student/GetUser", r =>
            {
                var u = (JObject)r.User.DeepClone();
                u["V10"] = S.V10;
                u["LoginYearId"] = S.DefaultYear["Id"];
                u["LoginSchoolId"] = S.UserSchools(r.User, (int)S.DefaultYear["Id"]).FirstOrDefault();
                return u;
            });
            Get("Student/GetStaffIdByUserId", r => (int?)r.User["_staffId"] ?? 0);
            Get("Admin/SaveHostID", r => { r.User["_hostId"] = r.I("hostId"); return null; });
            Get("Student/GetClientInformation", r => new JArray(
                r.Http.Connection.RemoteIpAddress?.ToString() ?? "", Environment.MachineName, r.Http.Connection.LocalIpAddress?.ToString() ?? ""));
            Get("Student/SaveUserLoginInfo", r =>
            {
                S.Arr("loginHistory").Add(new JObject { ["UserId"] = r.UserId, ["Date"] = Store.Iso(DateTime.Now), ["ClientIP"] = r.Q("clientIP"),
                    ["ClientMachineName"] = r.Q("clientMachineName"), ["ScreenHeight"] = r.I("screenHeight"), ["ScreenWidth"] = r.I("screenWidth") });
                r.User["LastLoggedInDate"] = Store.Iso(DateTime.Now);
                return null;
            });
            Get("Student/GetUserLanguage", r => (string)r.User["_language"] ?? "en");
            Get("Student/GetUserPermission", r => new JArray(r.User["_permissions"]?.Where(p => (int?)p["SiteId"] is null or 0 || (int)p["SiteId"] == r.I("schoolId")) ?? new JToken[0]));
            Get("Student/SaveClientTierError", r =>
            {
                S.Arr("clientErrors").Add(new JObject { ["UserId"] = r.UserId, ["Date"] = Store.Iso(DateTime.Now), ["InstanceName"] = r.Q("instanceName"),
                    ["MethodName"] = r.Q("methodName"), ["Message"] = r.Q("message") });
                return null;
            });

            // Body: ["current password", "new password"]. Reply: a JSON string, "Success" or the reason.
            Post("Student/SaveUserPassword", r =>
            {
                var pw = r.Json.Select(t => (string)t).ToArray();
                var error = pw.Length < 2 || pw[0] != (string)r.User["_password"] ? "The current password is incorrect." : PasswordRuleBroken(pw[0], pw[1]);
                if (error != null)
                    return error;
                r.User["_password"] = pw[1];
                r.User["ForceChangePassword"] = false;
                r.User["ForceChangeExpiredPass"] = false;
                return "Success";
            });

            Post("Classroom/SaveIxroliaAccessHistory", r =>
            {
                var entry = (JObject)r.Json;
                entry["UserId"] = r.UserId;
                entry["Date"] = Store.Iso(DateTime.Now);
                S.Arr("accessHistory").Add(entry);
                return true;
            });
        }

        /// <summary>The district's password rules (districtSettings), or null when the new password keeps them.</summary>
        string PasswordRuleBroken(string current, string next)
        {
            bool On(string k) => (bool?)S.Settings[k] == true;
            var min = (int?)S.Settings["MinimumPasswordLength"] ?? 0;
            if (next.Length < min) return $"The password must be at least {min} characters long.";
            if (On("PasswordRequiresNumeric") && !next.Any(char.IsDigit)) return "The password must contain a number.";
            if (On("PasswordRequiresUpper") && !next.Any(char.IsUpper)) return "The password must contain an upper-case letter.";
            if (On("PasswordRequiresSpecial") && next.All(char.IsLetterOrDigit)) return "The password must contain a special character.";
            if (On("PreventPasswordReuse") && next == current) return "The new password must differ from the current one.";
            return null;
        }
    }
}
