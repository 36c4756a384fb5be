// Part of the server stand-in (see Program.cs): household data update. Each form of a family
// (parents, addresses, students, emergency, nonresident, health) is one document: the seed's "uhd"
// holds the district's data; a save stores the family's changed copy in "uhdSaved" (read back by the
// next load); a reset (Delete...) drops that copy, so the district's data shows again.
using Newtonsoft.Json.Linq;

namespace Student360Mobile.Stubs.Server
{
    public partial class Routes
    {
        void Household()
        {
            Get("Student/GetParentPortalDataUpdateUserPacket", r =>
            {
                var family = Family(r, r.I("familyId"));
                var forms = S.T("uhdForms").Select(f => (JObject)f.DeepClone()).ToList();
                foreach (var f in forms)
                    if (Saved((string)f["_area"], family) is JObject saved)
                    {
                        f["Status"] = "Updated";
                        f["LastUpdated"] = saved["_saved"];
                    }
                return new JObject
                {
                    ["FamilyId"] = family, ["CurrentUserMemberId"] = r.User["MemberId"], ["YearDescription"] = S.Year(YearId(r))["Description"],
                    ["UserName"] = r.User["UserName"], ["PrimaryParent"] = true, ["ParentPortalDataUpdateForms"] = new JArray(forms),
                };
            });
            Form("HouseholdParent", "HouseholdParents", "parents", true, "HouseholdParentContacts");
            Form("HouseholdAddress", "HouseholdAddresses", "addresses", new JArray(), "HouseholdAddressesDetail");
            Form("Student", "Student", "students", true, "StudentDetail");
            Form("EmergencyContact", "EmergencyContacts", "emergency", true, "EmergencyContactDetail");
            Form("NonResidentParent", "NonResidentParents", "nonresident", true, "FamilyStudents", "NonResidentParentDetail");
            Form("HealthMedical", "HealthMedical", "health", true, "StudentsHealthMedical");
        }

        /// <summary>Get..., Save...Data and Delete...Data of one form. Family: the familyId asked for (0 = the user's own).
        /// A family without the form's data gets its lists (ParentPortalDataUpdate + list) empty.</summary>
        void Form(string name, string getName, string area, JToken saveReply, params string[] lists)
        {
            Get($"Student/GetParentPortalDataUpdate{getName}", r =>
            {
                var family = Family(r, r.I("familyId"));
                var doc = (JObject)(Saved(area, family) ?? S.T("uhd").FirstOrDefault(d => (string)d["_area"] == area && (int)d["_familyId"] == family)
                    ?? new JObject(lists.Select(l => new JProperty("ParentPortalDataUpdate" + l, new JArray())))).DeepClone();
                if (S.V9)
                    StreetCodes(doc, "Code", "Id");
                doc["FamilyId"] = family;
                doc["CurrentUserMemberId"] = r.User["MemberId"];
                return doc;
            });
            Post($"Student/SaveParentPortalDataUpdate{name}Data", r =>
            {
                var doc = (JObject)r.Json;
                var family = Family(r, (int?)doc["FamilyId"] ?? 0);
                if (S.V9)
                    StreetCodes(doc, "Id", "Code");
                NewIds(doc);
                S.Arr("uhdSaved").Where(d => (string)d["_area"] == area && (int)d["_familyId"] == family).ToList().ForEach(d => d.Remove());
                doc["_area"] = area;
                doc["_familyId"] = family;
                doc["_saved"] = Store.Iso(DateTime.Now);
                S.Arr("uhdSaved").Add(doc);
                return saveReply;
            });
            Get($"Student/DeleteParentPortalDataUpdate{name}Data", r =>
            {
                var family = Family(r, r.I("familyId"));
                S.Arr("uhdSaved").Where(d => (string)d["_area"] == area && (int)d["_familyId"] == family).ToList().ForEach(d => d.Remove());
                return true;
            });
        }

        /// <summary>The family a request works on: the one asked for when the user belongs to it, else the user's own.</summary>
        int Family(Req r, int asked) =>
            S.T("orFamilies").Any(f => (int)f["FamilyId"] == asked && Store.Ints(f["_userIds"]).Contains(r.UserId)) ? asked : (int)r.User["FamilyId"];

        /// <summary>V9 knows an address's street direction and type by the lookup's id, V10 (and the store) by its code
        /// (household data and the online-registration form of household addresses).</summary>
        void StreetCodes(JObject doc, string from, string to)
        {
            foreach (var a in doc["ParentPortalDataUpdateHouseholdAddressesDetail"] ?? doc["OnlineRegistrationHouseholdAddressesDetail"] ?? new JArray())
                foreach (var (field, lookup) in new[] { ("Direction", "StreetDirection"), ("StreetType", "StreetType") })
                    foreach (var key in new[] { field, field + "New" })
                        if (Lookup(lookup).FirstOrDefault(l => (string)l[from] == (string)a[key]) is JToken row)
                            a[key] = row[to];
        }

        /// <summary>Rows the app added (Id / PeopleId 0 or its temporary negative ids, which it counts from 0 again in each session)
        /// get ids of the stand-in's own; a negative id is changed the same way wherever the document names it. Students keep theirs.</summary>
        void NewIds(JObject doc)
        {
            var ids = S.T("uhd").Concat(S.T("uhdSaved")).SelectMany(d => d.Descendants()).OfType<JProperty>()
                .Where(p => p.Value.Type == JTokenType.Integer).Select(p => (int)p.Value).Append(60000).Max();
            var map = new Dictionary<int, int>();
            foreach (var p in doc.Descendants().OfType<JProperty>().Where(p => p.Value.Type == JTokenType.Integer && !p.Name.StartsWith("Student")).ToList())
                if ((int)p.Value < 0)
                    p.Value = map.TryGetValue((int)p.Value, out var id) ? id : map[(int)p.Value] = ++ids;
                else if ((int)p.Value == 0 && p.Name is "Id" or "PeopleId")
                    p.Value = ++ids;
        }

        JObject Saved(string area, int family) => S.T("uhdSaved").FirstOrDefault(d => (string)d["_area"] == area && (int)d["_familyId"] == family);
    }
}
