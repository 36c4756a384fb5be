// Part of the server stand-in (see Program.cs): staff records kept on students - the communication log
// (entries, codes, attachments) and classroom behavior referrals (lookups, referrals, notes).
using Newtonsoft.Json.Linq;

namespace Student360Mobile.Stubs.Server
{
    public partial class Routes
    {
        void StaffWork()
        {
            // Lookups of the communication log and attachments.
            Get("Student/GetCommunicationLogTypesLookup", r => S.Arr("commLogTypes"));
            Get("Student/GetCommunicationLogPersonCodesLookup", r => S.Arr("commLogPersonCodes"));
            Get("Student/GetCommunicationLogResultLookup", r => S.Arr("commLogResults"));
            Get("Student/GetStudentRegCodes", r => new JArray(S.T("regCodes").Where(c => (int)c["_regType"] == r.I("regType"))));

            // Entries of the year and school; staffId 1 = the user's own, 0 = every staff member's (with CL_VIEWALL); LogId > 0 = that entry.
            Get("Classroom/GetCommunicationLog", r => new JArray(S.T("commLogs").Where(l => r.I("LogId") > 0 ? (int)l["Id"] == r.I("LogId")
                    : (int)l["_yearId"] == r.I("yearId") && (int)l["_schoolId"] == r.I("schoolId") && (r.I("studentId") == 0 || (int)l["StudentId"] == r.I("studentId"))
                      && ((int)l["StaffId"] == (int)r.User["MemberId"] || r.I("staffId") == 0 && HasPermission(r, "CL_VIEWALL")))
                .Where(l => S.CanSee(r.User, (int)l["StudentId"])).Select(l =>
                {
                    var o = (JObject)l.DeepClone();
                    // V9 knows the writer by the staff id (Student/GetStaffIdByUserId), the store by the member id.
                    if (S.V9)
                        o["StaffId"] = S.T("users").FirstOrDefault(u => (int)u["MemberId"] == (int)l["StaffId"])?["_staffId"] ?? l["StaffId"];
                    o["AttachmentRecords"] = new JArray(S.T("commLogAttachments").Where(a => (int)a["CommunicationLogId"] == (int)l["Id"]).Select(a => (JObject)a.DeepClone())
                        .Select(a => { a.Remove("MyFileBase64String"); return a; }));
                    return o;
                })));
            // Body: CommunicationLogDTO (Id 0 = new). Reply: the entry's Id (the app counts any text as saved).
            Post("Classroom/SaveCommunicationLog", r =>
            {
                var log = (JObject)r.Json;
                var student = S.ById("students", (int)log["StudentId"]);
                if (student == null || !S.CanSee(r.User, (int)student["Id"]))
                    return new Raw("");
                var old = S.ById("commLogs", (int?)log["Id"] ?? 0);
                var id = old != null ? (int)old["Id"] : NextId("commLogs", 70600);
                var attachments = log["AttachmentRecords"] as JArray ?? new JArray();
                log.Remove("AttachmentRecords");
                log["Id"] = id;
                log["StaffId"] = old?["StaffId"] ?? r.User["MemberId"];
                log["StaffName"] = old?["StaffName"] ?? $"{r.User["FirstName"]} {r.User["LastName"]}";
                log["AddedOn"] = old?["AddedOn"] ?? Store.Iso(DateTime.Now);
                foreach (var k in new[] { "StudentNumber", "FirstName", "MiddleName", "LastName", "NickName" })
                    log[k] = student[k];
                log["LastUpdatedBy"] = $"{r.User["FirstName"]} {r.User["LastName"]}";
                log["LastUpdatedOn"] = Store.Iso(DateTime.Now);
                log["_yearId"] = r.I("yearId");
                log["_schoolId"] = r.I("schoolId");
                old?.Remove();
                S.Arr("commLogs").Add(log);
                foreach (JObject a in attachments.Where(a => (int?)a["Id"] is null or <= 0 && !string.IsNullOrEmpty((string)a["MyFileBase64String"])))
                {
                    a["Id"] = a["DocumentId"] = NextId("commLogAttachments", 70700);
                    a["CommunicationLogId"] = id;
                    a["UploadedDate"] = Store.Iso(DateTime.Now);
                    S.Arr("commLogAttachments").Add(a);
                }
                return id;
            });
            Post("Classroom/DeleteCommunicationLog", r =>
            {
                var log = S.ById("commLogs", r.I("logId"));
                if (log == null || !S.CanSee(r.User, (int)log["StudentId"]))
                    return false;
                log.Remove();
                foreach (var a in S.T("commLogAttachments").Where(a => (int)a["CommunicationLogId"] == r.I("logId")).ToList())
                    a.Remove();
                return true;
            });
            Post("Classroom/DeleteCommunicationLogAttachment", r => { S.ById("commLogAttachments", r.I("Id"))?.Remove(); return null; });
            Get("Classroom/GetCommunicationLogAttachment", r => (string)S.ById("commLogAttachments", r.I("attachmentId"))?["MyFileBase64String"] ?? "");
        }

        bool HasPermission(Req r, string code) => r.User["_permissions"]?.Any(p => (string)p["PermissionCode"] == code) == true;

        int NextId(string table, int first) => Math.Max(first, S.T(table).Select(o => (int?)o["Id"] ?? 0).DefaultIfEmpty(0).Max()) + 1;
    }
}
