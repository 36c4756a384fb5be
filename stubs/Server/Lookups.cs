// Part of the server stand-in (see Program.cs): the code lookups and family data fields shared by
// household data update, online registration and family registration. Lists come from the seed's
// "lookups" object (one array per lookup name) and "familyDataFields".
using Newtonsoft.Json.Linq;

namespace Student360Mobile.Stubs.Server
{
    public partial class Routes
    {
        void Lookups()
        {
            // Lookups some callers ask without a sign-in (family registration) are open to all.
            foreach (var name in new[] { "Relationship", "MaritalStatus", "Language", "StreetDirection", "StreetType", "CountryState", "Country",
                "GenderType", "EthnicityType", "RaceType", "LivesWith", "Suffix", "ORGradeLevel", "CityStateZipCode" })
                Get($"Student/Get{name}Lookup", r => Lookup(name), Auth.None);
            Get("Student/GetMedicalConditionLookup", r => Lookup("MedicalCondition"));
            Get("Student/GetFamilyDataFields", r => S.Arr("familyDataFields"), Auth.None);
            // Grade levels open to new students in a year (-1: the default year), as a JSON string.
            Get("Student/GetORYearGradeLevels", r => (string)(S.Year(r.I("yearId")) ?? S.DefaultYear)["_orGradeLevels"] ?? "");
        }

        JArray Lookup(string name) => (JArray)S.Db["lookups"]?[name] ?? new JArray();
    }
}
