// Part of the server stand-in (see Program.cs): online registration (a family's packet of forms for a year,
// its attachments and submission) and new-family registration from the sign-in page. The e-mail the district
// would send (the verification code) is written to the server's log instead: the mail service's stand-in.
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace Student360Mobile.Stubs.Server
{
    public partial class Routes
    {
        /// <summary>The form of an area each user has open last (the non-resident form's save carries no form id).</summary>
        readonly Dictionary<(int, string), int> orOpen = new Dictionary<(int, string), int>();

        void Registration()
        {
            Get("Student/GetOnlineRegistrationUserPacket", r => PacketOut(r, OrPacket(r, r.I("familyId"), r.I("yearId"))));
            Get("Student/SubmitOnlineRegistrationPacket", r =>
            {
                var p = OrPacket(r, 0, 0);
                if (p == null || (int)p["Id"] != r.I("Id") || !(bool)PacketOut(r, p)["PacketIsReadyToSubmit"])
                    return false;
                p["Status"] = true;
                foreach (var f in S.T("orFamilies").Where(f => (int)f["FamilyId"] == (int)p["FamilyId"] && (int)f["_yearId"] == (int)p["YearId"]))
                    f["Status"] = "Submitted";
                Mail((string)r.User["Email"], "Online registration submitted", (string)p["SubmitMessageEnglish"] ?? "Your forms have been submitted.");
                return true;
            });
            Post("Student/SaveOnlineRegistrationAttachment", r =>
            {
                var d = (JObject)r.Json;
                var a = OrAttachments(OrPacket(r, 0, 0)).FirstOrDefault(x => (int)x["Id"] == (int)d["Id"]);
                if (a == null)
                    return false;
                foreach (var k in new[] { "FileName", "FileType", "FileDescription", "MyFileBase64String", "FileExtension" })
                    a[k] = d[k];
                a["DocumentFileId"] = Next(S.T("orAttachments").Select(x => (int)x["DocumentFileId"]));
                return true;
            });
            Get("Student/DeleteOnlineRegistrationAttachment", r =>
            {
                var a = OrAttachments(OrPacket(r, 0, 0)).FirstOrDefault(x => (int)x["DocumentFileId"] == r.I("DocumentId") && r.I("DocumentId") > 0);
                if (a == null)
                    return false;
                foreach (var k in new[] { "FileName", "FileType", "FileDescription", "MyFileBase64String", "FileExtension" })
                    a[k] = "";
                a["DocumentFileId"] = 0;
                return true;
            });
            // One list of the district's document types: those of communication-log attachments and of registration forms.
            Get("Student/GetORFormDocumentType", r => new JArray(S.T("documentTypes").Concat(S.T("orDocumentTypes"))));

            OrForm("HouseholdParents", "HouseholdParentData", "parents", true);
            OrForm("HouseholdAddresses", "HouseholdAddressData", "addresses", true);
            OrForm("Student", "StudentData", "students", new JArray());
            OrForm("EmergencyContacts", "EmergencyContactData", "emergency", true);
            OrForm("NonResidentParents", "NonResidentParentData", "nonresident", true);
            OrForm("CustomForm", "CustomFormData", "custom", true);
            // A student's own address (not the primary residence) offered to the family's other students who do not have it; JSON null when none.
            Post("Student/GetOnlineRegistrationSyncAddress", r =>
            {
                var details = r.Json["OnlineRegistrationStudentDetail"]?.ToList() ?? new List<JToken>();
                string Key(JToken a) => $"{a["HouseNumberNew"]}|{a["StreetNameNew"]}|{a["CityNew"]}".ToLowerInvariant();
                foreach (var d in details)
                    foreach (var a in (d["OnlineRegistrationStudentAddress"] ?? new JArray()).Where(a => (bool?)a["SameAsPrimaryResidence"] != true && !string.IsNullOrWhiteSpace((string)a["StreetNameNew"])))
                    {
                        var others = details.Where(o => o != d && !(o["OnlineRegistrationStudentAddress"] ?? new JArray()).Any(x => Key(x) == Key(a))).ToList();
                        if (others.Count == 0)
                            continue;
                        var match = (JObject)a.DeepClone();
                        match["OnlineReistationMathcingAddressStudentDTO"] = new JArray(others.Select(o => new JObject
                            { ["StudentId"] = o["StudentId"], ["StudentName"] = $"{o["FirstNameNew"]} {o["LastNameNew"]}", ["AddressType"] = (bool?)a["PrimaryAddress"] == true ? "Primary" : "Other", ["Selected"] = false }));
                        return match;
                    }
                return new Raw("null");
            });
            // V10: the students given the address offered above; their addresses in the student form open last.
            Post("Student/ORStudentSyncStudentAddresses", r =>
            {
                var p = OrPacket(r, 0, 0);
                var saved = orOpen.TryGetValue((r.UserId, "students"), out var open) && OrFormOf(p, open, "students") is JObject form ? OrSaved(form) : null;
                if (saved == null || (bool)p["Status"])
                    return false;
                foreach (var s in r.Json)
                    if (saved["OnlineRegistrationStudentDetail"]?.FirstOrDefault(d => (int)d["StudentId"] == (int)s["StudentId"]) is JObject d)
                        d["OnlineRegistrationStudentAddress"] = s["OnlineRegistrationStudentAddress"];
                return true;
            });
            // The parents' side of that sync: the addresses flagged SyncAddress are taken as synced (the stand-in's parents keep no address of their own).
            Get("Student/ORStudentSyncParentAddresses", r =>
            {
                var p = OrPacket(r, 0, 0);
                var flagged = p?["_forms"].Where(f => (string)f["_area"] == "students").Select(OrSaved).Where(d => d != null)
                    .SelectMany(d => d["OnlineRegistrationStudentDetail"] ?? new JArray()).SelectMany(d => d["OnlineRegistrationStudentAddress"] ?? new JArray())
                    .Where(a => (bool?)a["SyncAddress"] == true).ToList() ?? new List<JToken>();
                flagged.ForEach(a => a["SyncAddress"] = false);
                return flagged.Count > 0;
            });
            // V9: the new students of a student form, each with the packet's emergency contacts and non-resident parents to link it to (as last saved).
            Get("Student/GetNewStudentLinkedContacts", r =>
            {
                var p = S.T("orPackets").FirstOrDefault(x => (int)x["FamilyId"] == Family(r, r.I("familyId")) && OrFormOf(x, r.I("formId"), "students") != null);
                var saved = p == null ? null : OrSaved(OrFormOf(p, r.I("formId"), "students"));
                JToken Doc(string area) => p["_forms"].Cast<JObject>().FirstOrDefault(f => (string)f["_area"] == area) is JObject f ? OrDoc(r, p, f) : new JObject();
                string Name(JToken c) => $"{c["FirstNameNew"]} {c["LastNameNew"]}".Trim();
                return new JArray((saved?["OnlineRegistrationStudentDetail"] ?? new JArray()).Where(s => (bool?)s["NewStudent"] == true && (bool?)s["RemoveStudent"] != true).Select(s =>
                {
                    var links = S.T("orLinkedContacts").FirstOrDefault(l => (int)l["_packetId"] == (int)p["Id"] && (int)l["StudentId"] == (int)s["StudentId"]);
                    JToken Link(string list, string key, JToken id) => links?[list]?.FirstOrDefault(l => (string)l[key] == (string)id);
                    return new JObject
                    {
                        ["StudentId"] = s["StudentId"], ["StudentName"] = Name(s),
                        ["OnlineRegistrationLinkedStudentToNonResidentParent"] = new JArray((Doc("nonresident")["OnlineRegistrationNonResidentParentDetail"] ?? new JArray()).Where(h => (bool?)h["RemoveContact"] != true).Select(h => new JObject
                        {
                            ["Id"] = h["Id"], ["ParentName"] = string.Join(" / ", h["OnlineRegistrationNonResidentParentList"].Select(Name).Where(n => n != "")),
                            ["Selected"] = (bool?)Link("OnlineRegistrationLinkedStudentToNonResidentParent", "Id", h["Id"])?["Selected"] ?? false,
                        })),
                        ["OnlineRegistrationLinkedStudentToEmergencyContact"] = new JArray((Doc("emergency")["OnlineRegistrationEmergencyContactDetail"] ?? new JArray()).Where(c => (bool?)c["RemoveContact"] != true)
                            .Select(c => (c, link: Link("OnlineRegistrationLinkedStudentToEmergencyContact", "PeopleId", c["PeopleId"]))).Select(x => new JObject
                        {
                            ["PeopleId"] = x.c["PeopleId"], ["ParentName"] = Name(x.c),
                            ["Selected"] = (bool?)x.link?["Selected"] ?? false,
                            ["RelationshipId"] = (int?)x.link?["RelationshipId"] ?? 0,
                            ["AllowToLeave"] = (bool?)x.link?["AllowToLeave"] ?? false,
                        })),
                    };
                }));
            });
            Post("Student/SaveNewStudentLinkedContacts", r =>
            {
                var p = S.T("orPackets").FirstOrDefault(x => (int)x["Id"] == r.I("packetId") && (int)x["FamilyId"] == Family(r, r.I("familyId")));
                if (p == null || (bool)p["Status"])
                    return false;
                foreach (JObject s in r.Json)
                {
                    S.Arr("orLinkedContacts").Where(l => (int)l["_packetId"] == (int)p["Id"] && (int)l["StudentId"] == (int)s["StudentId"]).ToList().ForEach(l => l.Remove());
                    s["_packetId"] = p["Id"];
                    S.Arr("orLinkedContacts").Add(s);
                }
                return true;
            });

            // New-family registration. Nobody is signed in yet: the registration is found by its e-mail and code, then by its id.
            Post("Student/RegisterParent", r =>
            {
                var email = (string)r.Json[0];
                if (S.T("users").Any(u => string.Equals((string)u["Email"], email, StringComparison.OrdinalIgnoreCase)))
                    return "Login Exists";
                if (Registration(email) != null)
                    return "Link Already Sent";
                var reg = new JObject { ["Id"] = Next(S.T("familyRegistrations").Select(x => (int)x["Id"])), ["Email"] = email, ["Language"] = int.Parse((string)r.Json[1]) };
                S.Arr("familyRegistrations").Add(reg);
                SendCode(reg);
                return "";
            }, Auth.None);
            Post("Student/SendRegisterParentEmail", r =>
            {
                var reg = Registration((string)r.Json[0]);
                if (reg != null)
                    SendCode(reg);
                return reg != null;
            }, Auth.None);
            Get("Student/GetRegisterParentInfo", r =>
            {
                var reg = Registration(r.Q("parentEmail"));
                if (reg == null || (string)reg["_code"] != r.Q("verificationCode").Trim())
                    return new JObject { ["Id"] = -1 };
                if (Store.D(reg["_sent"]) < DateTime.Now.AddDays(-1))
                    return new JObject { ["Id"] = -2 };
                return new JObject { ["Id"] = reg["Id"], ["Email"] = reg["Email"], ["Language"] = reg["Language"], ["FirstName"] = "", ["MiddleName"] = "", ["LastName"] = "" };
            }, Auth.None);
            Post("Student/ParentAlreadyExist", r => S.T("users").Any(u => string.Equals((string)u["Email"], (string)r.Json["Email"], StringComparison.OrdinalIgnoreCase)), Auth.None);
            Get("Student/GetFamilyRegistrationAddressSettings", r => S.Db["familyRegistrationAddressSettings"], Auth.None);
            Post("Student/SaveRegisterParentAddress", r =>
            {
                var d = (JObject)r.Json;
                var reg = S.T("familyRegistrations").FirstOrDefault(x => (int)x["Id"] == (int)d["Id"] && x["_userId"] == null);
                if (reg == null)
                    return new Raw("");
                foreach (var p in d.Properties().Where(p => p.Value.Type != JTokenType.Array && p.Value.Type != JTokenType.Object && p.Name != "Id"))
                    reg[p.Name] = p.Value;
                reg["_saved"] = Store.Iso(DateTime.Now);
                return new Raw(reg["Id"].ToString());
            }, Auth.None);
            Get("Student/GetFamilyRegistrationStudent", r => new JObject { ["StudentId"] = 0, ["FirstName"] = "", ["MiddleName"] = "", ["LastName"] = "", ["BirthDate"] = "", ["Race"] = new JArray() }, Auth.None);
            // A signed-in family's own students (sent with a student it adds) are no duplicates.
            Post("Student/StudentAlreadyExist", r => new JArray(r.Json.Where(n => S.T("students").Any(s => SameStudent(s, n) && !Store.Ints(Parent(r)?["_students"]).Contains((int)s["Id"])))
                .Select(n => $"{n["FirstName"]} {n["LastName"]} {n["BirthDate"]}")), Auth.None);
            Post("Student/SaveFamilyRegistrationStudent", r =>
            {
                if (S.V10)
                    RaceCodes(r.Json, "Code", "Id");
                var parent = Parent(r);
                var year = S.T("years").FirstOrDefault(y => (string)y["AYIdentifier"] == r.Q("ayIdentifier") || (string)y["Description"] == r.Q("ayIdentifier")) ?? S.DefaultYear;
                if (parent != null)
                {
                    // A family already signed in adds students to its packet for the year; the year's first one begins that packet.
                    var p = S.T("orPackets").FirstOrDefault(x => (int)x["FamilyId"] == (int)parent["FamilyId"] && (int)x["YearId"] == (int)year["Id"])
                        ?? BeginPacket((int)parent["FamilyId"], (int)year["Id"], parent["_students"]);
                    // A student the family added before is updated when saved again; the district's students stay as they are.
                    foreach (var n in r.Json)
                        if (S.T("students").FirstOrDefault(s => SameStudent(s, n)) is not JObject old)
                        {
                            var id = AddStudent(n, (int)parent["FamilyId"]);
                            ((JArray)parent["_students"]).Add(id);
                            ((JArray)p?["_students"])?.Add(id);
                        }
                        else if (old["_new"] != null && Store.Ints(parent["_students"]).Contains((int)old["Id"]))
                            AddStudent(n, (int)parent["FamilyId"], old);
                    return new JArray();
                }
                // A new family: its registration (ParentUserId); the account's user name is its e-mail.
                var reg = S.T("familyRegistrations").FirstOrDefault(x => (int)x["Id"] == ((int?)r.Json.FirstOrDefault()?["ParentUserId"] ?? 0) && x["_userId"] == null);
                if (reg == null)
                    return new JArray();
                reg["_students"] = new JArray(r.Json.Select(n => n.DeepClone()));
                reg["_yearId"] = year["Id"];
                return new JArray(reg["Email"]);
            }, Auth.None);
            // The new family's account: the password chosen for the user name given; the family, its students and packet are made here.
            Post("Student/SaveForgetPassword", r =>
            {
                var reg = S.T("familyRegistrations").FirstOrDefault(x => (int)x["Id"] == int.Parse((string)r.Json[0]) && x["_userId"] == null);
                if (reg == null || reg["_students"] == null)
                    return new Raw("Error");
                var family = Next(S.T("users").Select(u => (int)u["FamilyId"]));
                var userId = Next(S.T("users").Select(u => (int)u["Id"]));
                var students = new JArray(reg["_students"].Select(n => AddStudent(n, family)));
                foreach (int id in students)
                {
                    var grade = int.TryParse((string)S.ById("students", id)["_grade"], out var g) ? g : 0;
                    S.Arr("enrollments").Add(new JObject
                    {
                        ["Id"] = Next(S.T("enrollments").Select(e => (int)e["Id"])), ["StudentId"] = id, ["AcademicYearID"] = S.DefaultYear["Id"], ["SchoolId"] = grade > 8 ? 12 : 11,
                        ["GradeLevel"] = grade.ToString("00"), ["GradeLevelId"] = grade, ["EntryCode"] = "", ["EntryDate"] = Store.Iso(S.Today), ["EnrollmentStatus"] = 1,
                        ["IsActive"] = true, ["PrimaryEnrollment"] = true, ["WithdrawalCode"] = "", ["WithdrawalDate"] = "0001-01-01T00:00:00",
                    });
                }
                S.Arr("users").Add(new JObject
                {
                    ["Id"] = userId, ["UserName"] = (string)r.Json[1], ["_password"] = r.Q("password"), ["UserType"] = 2, ["FirstName"] = reg["FirstName"], ["MiddleName"] = reg["MiddleName"] ?? "",
                    ["LastName"] = reg["LastName"], ["Email"] = reg["Email"], ["ExpiredPasswords"] = new JArray(), ["FamilyId"] = family, ["StudentId"] = 0, ["MemberId"] = userId,
                    ["ForceChangePassword"] = false, ["ForceChangeExpiredPass"] = false, ["UserIsDisabled"] = false, ["UserIsLocked"] = false, ["UserIsTeacher"] = false,
                    ["ValidStaffRoles"] = false, ["ActiveDirectoryUser"] = false, ["COSite"] = false, ["ImpersonateByUserId"] = 0, ["NewFamilyRegistration"] = true,
                    ["PasswordEncrypted"] = 0, ["LastLoggedInDate"] = Store.Iso(DateTime.Now), ["_language"] = "en", ["_students"] = students,
                });
                var forms = new JArray();
                foreach (var (name, area) in new[] { ("Household Addresses", "addresses"), ("Household Parents", "parents"), ("Student Information", "students"), ("Emergency Contacts", "emergency") })
                    forms.Add(new JObject { ["Id"] = Next(S.T("orPackets").SelectMany(p => p["_forms"]).Select(f => (int)f["Id"]).Concat(forms.Select(f => (int)f["Id"]))), ["StudentId"] = 0, ["ScreenName"] = name, ["Sequence"] = forms.Count, ["_area"] = area });
                S.Arr("orPackets").Add(new JObject { ["Id"] = Next(S.T("orPackets").Select(p => (int)p["Id"])), ["FamilyId"] = family, ["YearId"] = reg["_yearId"], ["Status"] = false,
                    ["PacketRejected"] = false, ["NewFamily"] = true, ["_students"] = new JArray(students), ["_forms"] = forms, ["_registrationId"] = reg["Id"] });
                reg["_userId"] = userId;
                return new Raw("");
            }, Auth.None);
        }

        /// <summary>Get..., Save... and Delete... of one kind of packet form; the document is kept per form (onlineRegistrationLinkScreenId).</summary>
        void OrForm(string getName, string name, string area, JToken saveReply)
        {
            Get($"Student/GetOnlineRegistration{getName}", r =>
            {
                var p = OrPacket(r, r.I("familyId"), r.I("yearId"));
                // No form id: the packet's form of this kind (a student added from the packet list).
                var form = OrFormOf(p, r.I("onlineRegistrationLinkScreenId"), area)
                    ?? p?["_forms"].Cast<JObject>().FirstOrDefault(f => r.I("onlineRegistrationLinkScreenId") == 0 && (string)f["_area"] == area);
                if (form == null)
                    return null;
                orOpen[(r.UserId, area)] = (int)form["Id"];
                var doc = OrDoc(r, p, form);
                if (S.V9)
                    StreetCodes(doc, "Code", "Id");
                else
                    RaceCodes(doc["OnlineRegistrationStudentDetail"], "Id", "Code");
                return doc;
            });
            Post($"Student/SaveOnlineRegistration{name}", r =>
            {
                var doc = (JObject)r.Json;
                var open = orOpen.TryGetValue((r.UserId, area), out var last) ? last : 0;
                var p = OrPacketOf(r, (int?)doc["Id"] ?? 0, area) ?? OrPacketOf(r, open, area);
                var form = OrFormOf(p, (int?)doc["Id"] ?? 0, area) ?? OrFormOf(p, open, area);
                if (form == null || (bool)p["Status"])
                    return false;
                if (S.V9)
                    StreetCodes(doc, "Id", "Code");
                else
                    RaceCodes(doc["OnlineRegistrationStudentDetail"], "Code", "Id");
                S.Arr("orSaved").Where(d => (int)d["_formId"] == (int)form["Id"]).ToList().ForEach(d => d.Remove());
                doc["_formId"] = form["Id"];
                doc["_saved"] = Store.Iso(DateTime.Now);
                S.Arr("orSaved").Add(doc);
                return saveReply;
            });
            Get($"Student/DeleteOnlineRegistration{name}", r =>
            {
                var form = OrFormOf(OrPacketOf(r, r.I("onlineRegistrationLinkScreenId"), area), r.I("onlineRegistrationLinkScreenId"), area);
                S.Arr("orSaved").Where(d => form != null && (int)d["_formId"] == (int)form["Id"]).ToList().ForEach(d => d.Remove());
                return form != null;
            });
        }

        /// <summary>The user's family packet for a year; a year open for online registration begins its own, another year
        /// gets the family's latest one.</summary>
        JObject OrPacket(Req r, int familyId, int yearId)
        {
            var family = Family(r, familyId);
            var packets = S.T("orPackets").Where(p => (int)p["FamilyId"] == family).ToList();
            return packets.FirstOrDefault(p => (int)p["YearId"] == yearId)
                ?? ((bool?)S.Year(yearId)?["OnlineRegistration"] == true ? BeginPacket(family, yearId, packets.LastOrDefault()?["_students"]) : null) ?? packets.LastOrDefault();
        }

        /// <summary>The packet of the user's family that holds the form (a family may have one for each year).</summary>
        JObject OrPacketOf(Req r, int formId, string area) =>
            S.T("orPackets").FirstOrDefault(x => Family(r, (int)x["FamilyId"]) == (int)x["FamilyId"] && OrFormOf(x, formId, area) != null);

        /// <summary>A family's packet for a year begins with the forms of its latest one (none when it has none).</summary>
        JObject BeginPacket(int family, int yearId, JToken students)
        {
            if (S.T("orPackets").LastOrDefault(x => (int)x["FamilyId"] == family) is not JObject last)
                return null;
            var forms = new JArray();
            foreach (JObject f in last["_forms"])
                forms.Add(new JObject(f) { ["Id"] = Next(S.T("orPackets").SelectMany(x => x["_forms"]).Concat(forms).Select(x => (int)x["Id"])) });
            var p = new JObject { ["Id"] = Next(S.T("orPackets").Select(x => (int)x["Id"])), ["FamilyId"] = family, ["YearId"] = yearId, ["Status"] = false,
                ["PacketRejected"] = false, ["SubmitMessageEnglish"] = last["SubmitMessageEnglish"], ["_students"] = students.DeepClone(), ["_forms"] = forms };
            S.Arr("orPackets").Add(p);
            return p;
        }

        static JObject OrFormOf(JObject packet, int formId, string area) =>
            packet?["_forms"].Cast<JObject>().FirstOrDefault(f => (int)f["Id"] == formId && (string)f["_area"] == area);

        IEnumerable<JObject> OrAttachments(JObject packet) => S.T("orAttachments").Where(a => packet != null && (int)a["_packetId"] == (int)packet["Id"]);

        JObject OrSaved(JToken form) => S.T("orSaved").FirstOrDefault(d => (int)d["_formId"] == (int)form["Id"]);

        JObject PacketOut(Req r, JObject p)
        {
            if (p == null)
                return new JObject { ["OnlineRegistrationForms"] = new JArray(), ["OnlineRegistrationActiveStudents"] = new JArray(), ["OnlineRegistrationAttachments"] = new JArray() };
            var forms = p["_forms"].Select(f =>
            {
                var saved = OrSaved(f);
                return new JObject
                {
                    ["Id"] = f["Id"], ["StudentId"] = f["StudentId"], ["ScreenName"] = f["ScreenName"], ["Sequence"] = f["Sequence"], ["Status"] = (bool?)saved?["Status"] ?? false,
                    ["LastUpdated"] = saved?["_saved"] ?? "0001-01-01T00:00:00", ["StudentAdded"] = (string)f["_area"] == "students" ? p["_students"].Count(id => S.ById("students", (int)id)["_new"] != null) : 0,
                };
            }).ToList();
            var attachments = OrAttachments(p).ToList();
            return new JObject
            {
                ["Id"] = p["Id"], ["FamilyId"] = p["FamilyId"], ["CurrentUserMemberId"] = r.User["MemberId"], ["YearId"] = p["YearId"], ["YearDescription"] = S.Year((int)p["YearId"])["Description"],
                ["UserName"] = $"{r.User["FirstName"]} {r.User["LastName"]}", ["Status"] = p["Status"], ["QRFamily"] = false, ["PacketRejected"] = p["PacketRejected"],
                ["SubmitMessageEnglish"] = p["SubmitMessageEnglish"], ["NewFamily"] = p["NewFamily"] ?? false, ["AssociatedToAllStudents"] = true,
                ["PacketIsReadyToSubmit"] = forms.All(f => (bool)f["Status"]) && attachments.All(a => (bool?)a["AttachmentRequired"] != true || (string)a["FileName"] != ""),
                ["OnlineRegistrationForms"] = new JArray(forms), ["OnlineRegistrationAttachments"] = new JArray(attachments),
                ["OnlineRegistrationActiveStudents"] = new JArray(p["_students"].Select(id => S.ById("students", (int)id)).Select(s => new JObject
                {
                    ["Id"] = s["Id"], ["PeopleId"] = s["MemId"], ["StudentName"] = $"{s["FirstName"]} {s["LastName"]}", ["DateOfBirth"] = s["DateOfBirth"],
                    ["GradeLevel"] = s["_grade"] ?? S.EnrollmentRow((int)s["Id"], (int)S.DefaultYear["Id"])?["GradeLevel"], ["NewStudent"] = s["_new"] != null, ["UserIsPrimaryContact"] = true,
                })),
            };
        }

        /// <summary>A form's document: the family's saved copy, else the district's data (household data, or the custom form's fields).</summary>
        JObject OrDoc(Req r, JObject p, JObject form)
        {
            var area = (string)form["_area"];
            var doc = (JObject)OrSaved(form)?.DeepClone();
            if (doc == null && area == "custom")
                doc = (JObject)S.T("orCustomForms").First(c => (string)c["ScreenName"] == (string)form["ScreenName"]).DeepClone();
            if (doc == null)
            {
                var uhd = S.T("uhd").FirstOrDefault(d => (string)d["_area"] == area && (int)d["_familyId"] == (int)p["FamilyId"]);
                doc = JObject.Parse((uhd ?? NewFamilyDoc(p, area)).ToString().Replace("\"ParentPortalDataUpdate", "\"OnlineRegistration"));
                doc["Status"] = false;
            }
            var students = Store.Ints(p["_students"]);
            if (area == "students")
            {
                // Online registration keeps the blank race as a number (household data: a string).
                doc["StudentBlankRace"] = int.TryParse((string)doc["StudentBlankRace"], out var blank) ? blank : 0;
                var details = (JArray)(doc["OnlineRegistrationStudentDetail"] ?? (doc["OnlineRegistrationStudentDetail"] = new JArray()));
                foreach (var id in students.Where(id => !details.Any(d => (int)d["StudentId"] == id)))
                {
                    var s = S.ById("students", id);
                    details.Add(new JObject
                    {
                        ["Id"] = id, ["StudentId"] = id, ["StudentMemberId"] = s["MemId"], ["ParentHasViewPermission"] = true, ["NewStudent"] = s["_new"] != null, ["FirstName"] = s["FirstName"], ["FirstNameNew"] = s["FirstName"],
                        ["MiddleName"] = s["MiddleName"], ["MiddleNameNew"] = s["MiddleName"], ["LastName"] = s["LastName"], ["LastNameNew"] = s["LastName"], ["BirthDate"] = s["DateOfBirth"],
                        ["BirthDateNew"] = s["DateOfBirth"], ["Gender"] = s["Gender"], ["GenderNew"] = s["Gender"], ["Race"] = s["_race"] ?? new JArray(), ["RaceNew"] = s["_race"] ?? new JArray(),
                        ["Ethnicity"] = s["Ethnicity"], ["EthnicityNew"] = s["Ethnicity"], ["LivesWith"] = s["_livesWith"], ["LivesWithNew"] = s["_livesWith"], ["Email"] = s["EMail"], ["EmailNew"] = s["EMail"],
                        ["CellPhone"] = s["CellPhone"], ["CellPhoneNew"] = s["CellPhone"],
                        ["OnlineRegistrationStudentAddress"] = s["_address"]?.DeepClone() ?? new JArray(new JObject { ["Sequence"] = 0 }, new JObject { ["Sequence"] = 1, ["SameAsPrimaryResidence"] = true }),
                    });
                }
                // The household document has no grade: each student's own (a student the family added) or the year's enrollment.
                foreach (var d in details.Where(d => d["GradeLevelNew"] == null))
                    d["GradeLevelNew"] = (int?)S.ById("students", (int)d["StudentId"])?["_grade"] ?? (int?)S.EnrollmentRow((int)d["StudentId"], (int)S.DefaultYear["Id"])?["GradeLevelId"] ?? 0;
                // A student added on a V9 form stays in the form (its id is the app's own) until the packet is submitted.
                // Each student's addresses in order: 0 the student's residence, 1 the other (mailing) address.
                foreach (var d in details)
                    foreach (var (a, i) in (d["OnlineRegistrationStudentAddress"] ?? new JArray()).Select((a, i) => (a, i)).Where(x => x.a["Sequence"] == null))
                        a["Sequence"] = i;
                details.Where(d => !students.Contains((int)d["StudentId"]) && !(S.V9 && (bool?)d["NewStudent"] == true)).ToList().ForEach(d => d.Remove());
            }
            if (area == "nonresident")
                // Online registration gives each non-resident household its two parents, numbered 1 and 2 (the second blank when there is none).
                foreach (var h in doc["OnlineRegistrationNonResidentParentDetail"] ?? new JArray())
                {
                    var parents = (JArray)(h["OnlineRegistrationNonResidentParentList"] ?? (h["OnlineRegistrationNonResidentParentList"] = new JArray()));
                    while (parents.Count < 2)
                        parents.Add(new JObject { ["Id"] = 0, ["PeopleId"] = 0, ["FirstName"] = "", ["FirstNameNew"] = "", ["MiddleName"] = "", ["MiddleNameNew"] = "", ["LastName"] = "", ["LastNameNew"] = "",
                            ["Relationship"] = "0", ["RelationshipNew"] = "0", ["WorkPhone"] = "", ["WorkPhoneNew"] = "", ["CellPhone"] = "", ["CellPhoneNew"] = "", ["EmailAddress"] = "", ["EmailAddressNew"] = "",
                            ["WorkEmailAddress"] = "", ["WorkEmailAddressNew"] = "", ["Employer"] = "", ["EmployerNew"] = "" });
                    for (var i = 0; i < parents.Count; i++)
                        parents[i]["Sequence"] = i + 1;
                }
            if (area == "custom")
            {
                var s = S.ById("students", (int)form["StudentId"]);
                doc["StudentId"] = form["StudentId"];
                doc["StudentName"] = s == null ? "" : $"{s["FirstName"]} {s["LastName"]}";
                doc["StudentScreen"] = s != null;
            }
            doc["Id"] = form["Id"];
            doc["FamilyId"] = p["FamilyId"];
            doc["CurrentUserMemberId"] = r.User["MemberId"];
            doc["ScreenName"] = form["ScreenName"];
            doc["PacketStatus"] = p["Status"];
            doc["LastUpdated"] = OrSaved(form)?["_saved"] ?? "0001-01-01T00:00:00";
            return doc;
        }

        /// <summary>A new family's first household documents, from what it gave when it registered.</summary>
        JObject NewFamilyDoc(JObject p, string area)
        {
            var reg = S.T("familyRegistrations").FirstOrDefault(x => (int?)x["Id"] == (int?)p["_registrationId"]) ?? new JObject();
            string V(string k) => (string)reg[k] ?? "";
            // The app sends the city as the id of its city/state/zip row.
            var city = (string)Lookup("CityStateZipCode").FirstOrDefault(c => (string)c["Id"] == V("HomeCity"))?["City"] ?? V("HomeCity");
            switch (area)
            {
                case "addresses":
                    return new JObject { ["ParentPortalDataUpdateHouseholdAddressesDetail"] = new JArray(new JObject
                    {
                        ["Id"] = 1, ["AddressId"] = 0, ["PrimaryAddress"] = true, ["SameAsPrimaryResidence"] = reg["SameAsPrimaryResidence"] ?? true,
                        ["HouseNumber"] = V("HomeHouseNumber"), ["HouseNumberNew"] = V("HomeHouseNumber"), ["StreetName"] = V("HomeStreet"), ["StreetNameNew"] = V("HomeStreet"),
                        ["StreetType"] = V("HomeStreetType"), ["StreetTypeNew"] = V("HomeStreetType"), ["City"] = city, ["CityNew"] = city,
                        ["State"] = V("HomeState"), ["StateNew"] = V("HomeState"), ["ZipCode"] = V("HomeZipCode"), ["ZipCodeNew"] = V("HomeZipCode"), ["HomePhone1"] = V("HomePhone"), ["HomePhone1New"] = V("HomePhone"),
                    }) };
                case "parents":
                    return new JObject { ["AllowPrimaryParentUpdateAllContacts"] = true, ["ParentPortalDataUpdateHouseholdParentContacts"] = new JArray(new JObject
                    {
                        ["Id"] = reg["_userId"], ["PeopleId"] = reg["_userId"], ["FirstName"] = V("FirstName"), ["FirstNameNew"] = V("FirstName"), ["LastName"] = V("LastName"), ["LastNameNew"] = V("LastName"),
                        ["Relationship"] = V("ParentType"), ["RelationshipNew"] = V("ParentType"), ["CellPhone"] = V("CellPhone"), ["CellPhoneNew"] = V("CellPhone"),
                        ["EmailAddress"] = V("Email"), ["EmailAddressNew"] = V("Email"), ["PrimaryContactNew"] = true, ["ParentPortalDataUpdateHouseholdParentLinkedStudents"] = new JArray(),
                    }) };
                default:
                    return new JObject { ["ParentPortalDataUpdateEmergencyContactDetail"] = new JArray(), ["ParentPortalDataUpdateNonResidentParentDetail"] = new JArray() };
            }
        }

        /// <summary>The signed-in parent adding students (ParentUserId and ParentMemberId); a new family sends its registration's id and no member.</summary>
        JObject Parent(Req r) => S.User((int?)r.Json.FirstOrDefault()?["ParentUserId"] ?? 0) is JObject u && (int)u["MemberId"] == ((int?)r.Json.FirstOrDefault()?["ParentMemberId"] ?? 0) ? u : null;

        JObject Registration(string email) => S.T("familyRegistrations").FirstOrDefault(x => x["_userId"] == null && string.Equals((string)x["Email"], email?.Trim(), StringComparison.OrdinalIgnoreCase));

        void SendCode(JObject reg)
        {
            reg["_code"] = Random.Shared.Next(100000, 1000000).ToString();
            reg["_sent"] = Store.Iso(DateTime.Now);
            Mail((string)reg["Email"], "New family registration", $"Your verification code is {reg["_code"]}");
        }

        /// <summary>The mail service's stand-in: the message goes to the server's log.</summary>
        static void Mail(string to, string subject, string text) => Console.WriteLine($"[mail] to {to}: {subject}: {text}");

        static int Next(IEnumerable<int> ids) => Math.Max(60100, ids.Where(i => i < 70000).DefaultIfEmpty(0).Max()) + 1;

        static readonly string[] BirthFormats = { "MM/dd/yy", "MM/dd/yyyy", "M/d/yyyy", "M/d/yy", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd" };

        static DateTime? Birth(JToken t) => DateTime.TryParseExact(((string)t ?? "").Trim(), BirthFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d.Date : (DateTime?)null;

        /// <summary>The same student: first and last name (any case) and birth date.</summary>
        static bool SameStudent(JToken s, JToken n) =>
            string.Equals(((string)s["FirstName"])?.Trim(), ((string)n["FirstName"])?.Trim(), StringComparison.OrdinalIgnoreCase)
            && string.Equals(((string)s["LastName"])?.Trim(), ((string)n["LastName"])?.Trim(), StringComparison.OrdinalIgnoreCase)
            && Birth(s["DateOfBirth"]) != null && Birth(s["DateOfBirth"]) == Birth(n["BirthDate"]);

        /// <summary>A student the family adds (old: the one it added before, now replaced), with all it sent: the residence and mailing addresses are kept as
        /// the form's addresses 0 and 1.</summary>
        int AddStudent(JToken n, int family, JObject old = null)
        {
            var id = (int?)old?["Id"] ?? Next(S.T("students").Select(s => (int)s["Id"]));
            var student = new JObject
            {
                ["Id"] = id, ["FirstName"] = n["FirstName"], ["MiddleName"] = n["MiddleName"] ?? "", ["LastName"] = n["LastName"], ["NickName"] = "", ["Suffix"] = "", ["StudentNumber"] = "",
                ["DateOfBirth"] = Birth(n["BirthDate"]) is DateTime d ? Store.Iso(d) : "0001-01-01T00:00:00", ["Gender"] = n["Gender"], ["Ethnicity"] = n["Ethnicity"], ["FamilyId"] = family,
                ["MemId"] = id, ["EMail"] = n["Email"] ?? "", ["CellPhone"] = n["CellPhone"] ?? "", ["Picture"] = null, ["NonStudent"] = false, ["_new"] = true, ["_grade"] = n["GradeLevel"], ["_race"] = n["Race"],
                ["_livesWith"] = n["LivesWith"], ["_address"] = new JArray(new[] { "Home", "Mailing" }.Select((kind, i) =>
                {
                    var a = new JObject { ["Sequence"] = i, ["SameAsPrimaryResidence"] = n["SameAsPrimaryResidence"] ?? true };
                    foreach (var (sent, field) in new[] { ("POBOXNum", "POBox"), ("HouseNumber", "HouseNumber"), ("Direction", "Direction"), ("Street", "StreetName"), ("StreetType", "StreetType"),
                        ("AptBldNo", "ApartmentNumber"), ("City", "City"), ("State", "State"), ("ZipCode", "ZipCode"), ("ZipCode2", "ZipCode2"), ("County", "Country"), ("Phone", "Phone") })
                        a[field] = a[field + "New"] = n[kind + sent] ?? "";
                    return a;
                })),
            };
            if (old != null)
                old.Replace(student);
            else
                S.Arr("students").Add(student);
            return id;
        }

        /// <summary>V10's online-registration student form knows a race by the lookup's code, V9 and the store by its id.</summary>
        void RaceCodes(JToken students, string from, string to)
        {
            foreach (var d in students ?? new JArray())
                foreach (var races in new[] { d["Race"], d["RaceNew"] }.OfType<JArray>())
                    foreach (var v in races.OfType<JValue>())
                        if (Lookup("RaceType").FirstOrDefault(l => (string)l[from] == (string)v) is JToken row)
                            v.Value = (string)row[to];
        }
    }
}
