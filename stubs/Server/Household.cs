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
            Form("HouseholdParent", "HouseholdParents", "parents", true);
            Form("HouseholdAddress", "HouseholdAddresses", "addresses", new JArray());
            Form("Student", "Student", "students", true);
            Form("EmergencyContact", "EmergencyContacts", "emergency", true);
            Form("NonResidentParent", "NonResidentParents", "nonresident", true);
            Form("HealthMedical", "HealthMedical", "health", true);
        }

        /// <summary>Get..., Save...Data and Delete...Data of one form. Family: the familyId asked for (0 = the user's own).</summary>
        void Form(string name, string getName, string area, JToken saveReply)
        {
            Get($"Student/GetParentPortalDataUpdate{getName}", r =>
            {
                var family = Family(r, r.I("familyId"));
                var doc = (JObject)(Saved(area, family) ?? S.T("uhd").FirstOrDefault(d => (string)d["_area"] == area && (int)d["_familyId"] == family) ?? new JObject()).DeepClone();
                doc["FamilyId"] = family;
                doc["CurrentUserMemberId"] = r.User["MemberId"];
                return doc;
            });
            Post($"Student/SaveParentPortalDataUpdate{name}Data", r =>
            {
                var doc = (JObject)r.Json;
                var family = Family(r, (int?)doc["FamilyId"] ?? 0);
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

        JObject Saved(string area, int family) => S.T("uhdSaved").FirstOrDefault(d => (string)d["_area"] == area && (int)d["_familyId"] == family);
    }
}
