// Part of the server stand-in (see Program.cs): e-forms. "eforms" rows give a form instance to a student (or to a
// staff user, _staffUserId); "eformInstances" hold the templates, "eformForms" the filled-in forms and
// "eformAttachments" their files. GetMergeDigitalContent writes the PDF of a submitted form: HTML text as
// Helvetica lines, JPEG images as pages of their own (other files are named in a line).
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Student360Mobile.Stubs.Server
{
    public partial class Routes
    {
        void Forms()
        {
            Get("Student/GetStudentParentEforms", r => new JArray(FormRows(r.User, r.I("yearId")).Select(row => FormItem(row, r.User, false))));
            Get("Admin/GetStaffUserEformsByLoginId", r => new JArray(FormRows(r.User, r.I("yearId")).Select(row => FormItem(row, r.User, false))));
            Get("Student/GetEFormStudentsByInstanceId", r => new JArray(FormRows(r.User, YearId(r)).Where(row => (string)row["InstanceId"] == r.Q("instanceId") && (int?)row["StudentId"] > 0)
                .Select(row => S.StudentOut((int)row["StudentId"], YearId(r)))));
            Post("Student/PopulateFormData", r => FormRow(r) is JObject row ? FormItem(row, r.User, true) : null);
            Get("Student/CheckEformsStatus", r => FormRows(r.User, 0).FirstOrDefault(row => (string)row["InstanceId"] == r.Q("instanceId") && ((int?)row["StudentId"] ?? 0) == r.I("studentId"))
                is JObject row ? FormItem(row, r.User, false) : new JObject());
            Get("Student/MarkInstanceAsViewed", r =>
            {
                S.Arr("eformViews").Add(new JObject { ["InstanceId"] = r.I("instanceId"), ["UserId"] = r.UserId, ["On"] = Store.Iso(DateTime.Now) });
                return null;
            });
            Get("Student/GetEFormInstance", r =>
            {
                var o = (JObject)Instance(r.I("instanceId"))?.DeepClone();
                if (o != null) o["FormData"] = o["FormData"].ToString(Formatting.None);
                return o;
            });
            Get("Student/GetEformCategoryByInstanceId", r => S.T("eformCategories").FirstOrDefault(c => (int)c["ID"] == (int?)Instance(r.I("instanceId"))?["_categoryId"]));
            Get("Student/GetTranslationsForLanguage", r => new JArray(S.T("eformTranslations").Where(t => (int)t["Language_ID"] == r.I("language_ID"))));
            Get("Student/GetMergeFields", r => S.Arr("eformMergeFields"));
            Post("Student/GetMergeFieldValue", r =>
            {
                var student = Allowed(r) ? S.ById("students", r.I("studentId")) : null;
                var school = S.School(r.I("schoolId")) ?? S.School(SchoolOf(r.I("studentId"), YearId(r)));
                var fields = r.Json;
                foreach (var f in fields)
                    f["Value"] = (string)f["DisplayName"] == "Student First Name" ? student?["FirstName"] : (string)f["DisplayName"] == "School Name" ? school?["SchoolName"] : null;
                return fields;
            });
            Post("Student/SaveEform", r =>
            {
                var row = FormRow(r);
                if (row == null)
                    return new Reply(403, new JObject { ["Message"] = "This form is not given to the user." });
                var item = (JObject)r.Json;
                var form = FormOf(row, r.User);
                if (form == null)
                {
                    form = new JObject { ["ID"] = NextFormId("eformForms"), ["Instance_ID"] = int.Parse((string)row["InstanceId"]), ["Student_ID"] = row["StudentId"] ?? 0, ["_userId"] = r.UserId,
                        ["CreatedBy"] = r.UserId, ["CreatedByName"] = UserName(r.User), ["CreatedOn"] = Store.Iso(DateTime.Now) };
                    S.Arr("eformForms").Add(form);
                }
                foreach (var key in new[] { "Status", "FormData", "EnglishJSON", "TranslatedPDF", "EnglishPDF", "Non_English", "Year_ID" })
                    form[key] = item[key];
                form["LastUpdatedBy"] = r.UserId;
                form["LastUpdatedByName"] = UserName(r.User);
                form["LastUpdatedOn"] = Store.Iso(DateTime.Now);
                if ((string)item["Status"] == "Submitted")
                {
                    form["SubmittedBy"] = r.UserId;
                    form["SubmittedByName"] = form["SubmittedName"] = UserName(r.User);
                    form["SubmittedDate"] = form["SubmittedOn"] = Store.Iso(DateTime.Now);
                }
                row["Status"] = item["Status"];
                return FormItem(row, r.User, true);
            });
            Get("Student/GetEFormAttachment", r => S.T("eformAttachments").FirstOrDefault(a => (int)a["ID"] == r.I("attachmentId")));
            Post("Student/SaveEFormAttachments", r => new JArray(r.Json.Select(a =>
            {
                a["ID"] = NextFormId("eformAttachments");
                a["_userId"] = r.UserId;
                S.Arr("eformAttachments").Add(a.DeepClone());
                ((JObject)a).Remove("FileDataBase64");
                return a;
            })));
            Post("Student/DeleteEFormAttachments", r =>
            {
                foreach (var a in S.T("eformAttachments").Where(a => r.Ids.Contains((int)a["ID"]) && (int)a["_userId"] == r.UserId).ToList())
                    a.Remove();
                return null;
            });
            Post("Student/GetMergeDigitalContent", r => new Raw(Convert.ToBase64String(Pdf(r.Json.OrderBy(c => (int?)c["Sequence"] ?? 0)))));
        }

        /// <summary>The e-form rows given to the user (to the parent's children, the student, or the staff user) in a year (0: any).</summary>
        IEnumerable<JObject> FormRows(JObject user, int yearId) => S.T("eforms").Where(f => (yearId == 0 || (int)f["YearId"] == yearId)
            && ((int)user["UserType"] == 1 ? (int?)f["_staffUserId"] == (int)user["Id"] : S.StudentIds(user).Contains((int?)f["StudentId"] ?? 0)));

        /// <summary>The row of the form item in the request body.</summary>
        JObject FormRow(Req r) => FormRows(r.User, 0).FirstOrDefault(row => (string)row["InstanceId"] == (string)r.Json["Instance_ID"] && ((int?)row["StudentId"] ?? 0) == ((int?)r.Json["Student_ID"] ?? 0));

        JObject FormOf(JObject row, JObject user) => S.T("eformForms").FirstOrDefault(f => (string)f["Instance_ID"] == (string)row["InstanceId"]
            && (int)f["Student_ID"] == ((int?)row["StudentId"] ?? 0) && (row["_staffUserId"] == null || (int)f["_userId"] == (int)user["Id"]));

        JObject Instance(int id) => S.T("eformInstances").FirstOrDefault(i => (int)i["ID"] == id);

        static string UserName(JObject user) => $"{user["FirstName"]} {user["LastName"]}";

        int NextFormId(string table) => Math.Max(40100, S.T(table).Select(o => (int)o["ID"]).DefaultIfEmpty(0).Max()) + 1;

        /// <summary>A row as the app's EFormsListItem; with the form's data (a submitted form: its PDF) when full.</summary>
        JObject FormItem(JObject row, JObject user, bool full)
        {
            var inst = Instance(int.Parse((string)row["InstanceId"]));
            var form = FormOf(row, user);
            var student = S.ById("students", (int?)row["StudentId"] ?? 0);
            var name = student == null ? "" : $"{student["FirstName"]} {student["LastName"]}";
            var o = new JObject
            {
                ["ID"] = 0, ["Instance_ID"] = inst["ID"], ["InstanceName"] = inst["Name"], ["Status"] = "Not Submitted", ["Required"] = row["Required"], ["Type"] = inst["Type"],
                ["TemplateType"] = inst["TemplateType"], ["ParentsCanComplete"] = inst["ParentsCanComplete"] ?? false, ["StudentsCanComplete"] = inst["StudentsCanComplete"] ?? false,
                ["StaffCanComplete"] = inst["StaffCanComplete"] ?? false, ["IsMobile"] = true, ["IsInstanceActive"] = "active", ["Student_ID"] = student?["Id"] ?? 0, ["Student"] = name,
                ["StudentNames"] = new JArray(student == null ? new string[0] : new[] { name }), ["Family_ID"] = student?["FamilyId"] ?? 0, ["Year_ID"] = row["YearId"],
                ["AYIdentifier"] = S.Year((int)row["YearId"])?["AYIdentifier"], ["DueDate"] = inst["DueDate"], ["CompletionDue"] = inst["DueDate"] != null, ["CompletionDueOption"] = "DueBy",
                ["Frequency"] = "", ["UserType"] = user["UserType"], ["IsSurvey"] = inst["IsSurvey"] ?? false, ["DisplayCriticalMessage"] = inst["DisplayCriticalMessage"] ?? false, ["CriticalMessage"] = inst["CriticalMessage"], ["ShowInAllYears"] = inst["ShowInAllYears"] ?? false, ["ParentMem_ID"] = (int)user["UserType"] == 2 ? user["MemberId"] : 0,
            };
            if (form != null)
                foreach (var p in form.Properties().Where(p => !p.Name.StartsWith("_") && (full || !Regex.IsMatch(p.Name, "JSON|PDF|FormData"))))
                    o[p.Name] = p.Value;
            if (full)
            {
                o["FormData"] ??= inst["FormData"].ToString(Formatting.None);
                o["PDFDataBase64"] = (string)o["Status"] == "Submitted" ? o["TranslatedPDF"] : null;
            }
            return o;
        }

        /// <summary>A PDF of Letter pages: HTML text as lines of Helvetica, a JPEG image on a page of its own.</summary>
        static byte[] Pdf(IEnumerable<JToken> contents)
        {
            var pages = new List<string>();
            var images = new List<(byte[] Data, int W, int H, int Colors)>();
            var text = new StringBuilder();
            double y = 0;
            void Line(string s, int size)
            {
                if (text.Length == 0 || y < 60)
                {
                    pages.Add(null);
                    text = new StringBuilder();
                    y = 742;
                }
                y -= size * 1.4;
                text.AppendFormat(CultureInfo.InvariantCulture, "BT /F1 {0} Tf 50 {1:0.#} Td ({2}) Tj ET\n", size, y, s.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)"));
                pages[pages.Count - 1] = text.ToString();
            }
            foreach (var c in contents)
            {
                var data = (string)c["base64"] ?? "";
                var bytes = data.TrimStart().StartsWith("<") ? null : Convert.FromBase64String(data);
                int w = 0, h = 0, colors = 0;
                // A JPEG's size and colours, from its start-of-frame segment.
                for (int i = 2; bytes != null && bytes[0] == 0xFF && bytes[1] == 0xD8 && i + 9 < bytes.Length && bytes[i] == 0xFF && w == 0; i += 2 + (bytes[i + 2] << 8 | bytes[i + 3]))
                    if (bytes[i + 1] >= 0xC0 && bytes[i + 1] <= 0xC2)
                        (h, w, colors) = (bytes[i + 5] << 8 | bytes[i + 6], bytes[i + 7] << 8 | bytes[i + 8], bytes[i + 9]);
                if (w > 0 && h > 0 && (colors == 1 || colors == 3))
                {
                    images.Add((bytes, w, h, colors));
                    var scale = Math.Min(512.0 / w, 692.0 / h);
                    pages.Add(string.Format(CultureInfo.InvariantCulture, "q {0:0.##} 0 0 {1:0.##} 50 50 cm /Im{2} Do Q\n", w * scale, h * scale, images.Count));
                    text = new StringBuilder();
                    continue;
                }
                if (bytes != null)
                {
                    Line("Attached file: " + c["Name"], 11);
                    continue;
                }
                var plain = WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(data, @"<br\s*/?>|</(p|div|li|h\d)>", "\n", RegexOptions.IgnoreCase), "<[^>]*>", ""));
                foreach (var para in plain.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0))
                    for (var rest = para; rest.Length > 0; rest = rest.Substring(Math.Min(rest.Length, 90)))
                        Line(rest.Substring(0, Math.Min(rest.Length, 90)), 11);
            }
            if (pages.Count == 0)
                Line("", 11);

            var latin1 = Encoding.GetEncoding(28591);
            var ms = new MemoryStream();
            var offsets = new List<long>();
            void Write(string s) { var b = latin1.GetBytes(s); ms.Write(b, 0, b.Length); }
            void Obj(string body, byte[] stream = null)
            {
                offsets.Add(ms.Position);
                Write(offsets.Count + " 0 obj\n" + body + "\n");
                if (stream != null) { Write("stream\n"); ms.Write(stream, 0, stream.Length); Write("\nendstream\n"); }
                Write("endobj\n");
            }
            int first = 4 + images.Count;
            Write("%PDF-1.4\n");
            Obj("<< /Type /Catalog /Pages 2 0 R >>");
            Obj("<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, i) => (first + 2 * i) + " 0 R")) + "] /Count " + pages.Count + " >>");
            Obj("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
            foreach (var image in images)
                Obj("<< /Type /XObject /Subtype /Image /Width " + image.W + " /Height " + image.H + " /ColorSpace /" + (image.Colors == 1 ? "DeviceGray" : "DeviceRGB")
                    + " /BitsPerComponent 8 /Filter /DCTDecode /Length " + image.Data.Length + " >>", image.Data);
            var xobjects = string.Join(" ", images.Select((_, i) => $"/Im{i + 1} {4 + i} 0 R"));
            foreach (var page in pages)
            {
                var content = latin1.GetBytes(page);
                Obj("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 3 0 R >> /XObject << " + xobjects + " >> >> /Contents " + (offsets.Count + 2) + " 0 R >>");
                Obj("<< /Length " + content.Length + " >>", content);
            }
            long xref = ms.Position;
            Write("xref\n0 " + (offsets.Count + 1) + "\n0000000000 65535 f \n");
            foreach (var offset in offsets) Write(offset.ToString("D10") + " 00000 n \n");
            Write("trailer\n<< /Size " + (offsets.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            return ms.ToArray();
        }
    }
}
