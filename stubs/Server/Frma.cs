// Part of the server stand-in (see Program.cs): the free/reduced meal application. A parent's households
// are the seed's "frmaFamilies" (_userIds: who belongs, _students, _parents); applications are kept in
// "frmaApps" per family and year. A save from the phone ("mobilesubmitted") is stored as "submitted";
// the PDF of an application is written from the HTML the phone sent with it.
using Newtonsoft.Json.Linq;

namespace Student360Mobile.Stubs.Server
{
    public partial class Routes
    {
        void Frma()
        {
            Get("Management/GetPortalDataAreas", r => S.Arr("portalDataAreas"));
            Get("Admin/GetFrmaFamilies", r => new JArray(S.T("frmaFamilies").Where(f => Store.Ints(f["_userIds"]).Contains(r.UserId)).Select(f => new JObject
            {
                ["FamilyID"] = f["FamilyID"], ["ParentType"] = f["ParentType"],
                ["Students"] = new JArray(Store.Ints(f["_students"]).Where(s => S.EnrollmentRow(s, YearId(r)) != null).Select(s => new JObject { ["Id"] = s, ["CanSee"] = S.CanSee(r.User, s) })),
                ["UserCanSeeAllStudents"] = Store.Ints(f["_students"]).Where(s => S.EnrollmentRow(s, YearId(r)) != null).All(s => S.CanSee(r.User, s)),
            })));
            Get("Admin/GetFRMAYearsForParent", r => new JArray(S.T("years").Where(y => FamilyStudents(r, r.I("familyId")).Any(s => S.EnrollmentRow(s, (int)y["Id"]) != null)).Select(y =>
            {
                var o = S.YearFor(r.User, y);
                o["Status"] = Store.D(y["EndDate"]) < S.Today ? 0 : Store.D(y["StartDate"]) > S.Today ? 2 : 1;
                return o;
            })));
            Get("Admin/GetFRMAStudentStatus", r => new JArray(FamilyStudents(r, r.I("familyId")).Where(s => S.EnrollmentRow(s, YearId(r)) != null).Select(s =>
            {
                var o = S.StudentOut(s, YearId(r));
                var status = S.T("frmaLunchStatus").FirstOrDefault(l => (int)l["_studentId"] == s && (int)l["_yearId"] == YearId(r));
                o["LunchCode"] = status?["LunchCode"] ?? "Paid";
                o["Expires"] = status?["Expires"];
                o["IsDirectCertification"] = status?["IsDirectCertification"] ?? false;
                return o;
            })));
            Get("Admin/GetFRMAStudentsByFamilyId", r => new JArray(FamilyStudents(r, r.I("familyId")).Select(s => S.StudentOut(s, YearId(r)))));
            Get("Student/GetHouseholdParentsByFamilyID", r => FamilyOf(r, r.I("familyId"))?["_parents"] ?? new JArray());
            Get("Admin/GetFrmaAppsByFamilyID", r => new JArray(Apps(r, r.I("familyId")).Where(a => (int)a["YearID"] == YearId(r))));
            Get("Admin/GetFrmaApplication", r => App(r, r.I("appId")));
            Get("Admin/GetFrmaAppWithPdf", r =>
            {
                var app = (JObject)App(r, r.I("appId"))?.DeepClone();
                if (app != null)
                    app["ApplicationAsPDF"] = Convert.ToBase64String(Pdf(new[] { new JObject { ["base64"] = System.Text.RegularExpressions.Regex.Replace((string)app["_pdfText"] ?? "", "(?is)<head>.*</head>", "") } }));
                return app;
            });
            Get("Admin/DeleteFrmaApplication", r => { App(r, r.I("appid"))?.Remove(); return null; });
            // Children and adults of the family's latest application in an earlier year.
            Get("Admin/GetFrmaPreviousChildren", r => new JArray(Previous(r)?["Children"]?.Where(c => (bool?)c["IsStudent"] != true) ?? new JToken[0]));
            Get("Admin/GetFrmaPreviousAdults", r => Previous(r)?["Adults"] ?? new JArray());
            Post("Admin/SaveFrmaApplication", r =>
            {
                var app = (JObject)r.Json;
                if (FamilyOf(r, (int)app["FamilyID"]) == null)
                    return new Reply(400, new JObject { ["Message"] = "Not a household of this user." });
                var old = App(r, (int)app["ID"]);
                old?.Remove();
                if ((int)app["ID"] <= 0)
                    app["ID"] = S.T("frmaApps").Select(a => (int)a["ID"]).DefaultIfEmpty(80100).Max() + 1;
                // Rows the app added (its temporary negative ids) get ids of their own; a child who is no student of the district has no StudentID.
                var rowId = S.T("frmaApps").SelectMany(a => (a["Children"] ?? new JArray()).Concat(a["Adults"] ?? new JArray())).Select(x => (int)x["ID"]).Append(80500).Max();
                foreach (var (rows, key) in new[] { ("Children", "ChildID"), ("Adults", "AdultID") })
                    foreach (var row in app[rows] ?? new JArray())
                    {
                        row["AppID"] = app["ID"];
                        if ((int)row["ID"] <= 0)
                        {
                            row["ID"] = ++rowId;
                            foreach (var sub in (row["Income"] ?? new JArray()).Concat(row["Programs"] ?? new JArray()))
                                sub[key] = rowId;
                        }
                        if (key == "ChildID" && (int?)row["StudentID"] <= 0)
                            row["StudentID"] = null;
                    }
                var name = $"{r.User["FirstName"]} {r.User["LastName"]}";
                app["CreatedDate"] = old?["CreatedDate"] ?? Store.Iso(DateTime.Now);
                app["CreatedByName"] = old?["CreatedByName"] ?? name;
                if ((string)app["Status"] == "mobilesubmitted")
                {
                    app["Status"] = "submitted";
                    app["SubmittedByName"] = name;
                }
                app["_pdfText"] = app["ApplicationAsPDF"] ?? old?["_pdfText"];
                app.Remove("ApplicationAsPDF");
                S.Arr("frmaApps").Add(app);
                return app;
            });
            Get("Admin/GetFrmaPageGroups", r => S.Arr("frmaPageGroups"));
            Get("Admin/GetFrmaPages", r => S.Arr("frmaPages"));
            Get("Admin/GetFrmaPrograms", r => S.Arr("frmaPrograms"));
            Get("Admin/GetFrmaChildIncomeTypes", r => S.Arr("frmaChildIncomeTypes"));
            Get("Admin/GetFrmaAdultIncomeTypes", r => S.Arr("frmaAdultIncomeTypes"));
            Get("Admin/GetFrmaAdultIncomeSubTypes", r => S.Arr("frmaAdultIncomeSubTypes"));
            Get("Student/GetMealApplicationConfidentiallyWaiverLookups", r => S.Arr("frmaWaiverLookups"));
        }

        /// <summary>The household asked for, when the user belongs to it.</summary>
        JObject FamilyOf(Req r, int familyId) => S.T("frmaFamilies").FirstOrDefault(f => (int)f["FamilyID"] == familyId && Store.Ints(f["_userIds"]).Contains(r.UserId));

        int[] FamilyStudents(Req r, int familyId) => Store.Ints(FamilyOf(r, familyId)?["_students"]);

        IEnumerable<JObject> Apps(Req r, int familyId) => FamilyOf(r, familyId) == null ? new JObject[0] : S.T("frmaApps").Where(a => (int)a["FamilyID"] == familyId);

        JObject App(Req r, int appId) => S.T("frmaApps").FirstOrDefault(a => (int)a["ID"] == appId && FamilyOf(r, (int)a["FamilyID"]) != null);

        JObject Previous(Req r) => Apps(r, r.I("familyId")).Where(a => Store.D(S.Year((int)a["YearID"])?["StartDate"]) < Store.D(S.Year(YearId(r))?["StartDate"]))
            .OrderByDescending(a => Store.D(a["CreatedDate"])).FirstOrDefault();
    }
}
