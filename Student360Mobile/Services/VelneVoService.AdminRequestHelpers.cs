/*
 * Shared request and parsing helpers for the admin endpoints. Get and Post both go through Send,
 * which attaches the stored bearer token and picks GET or POST by whether a body is given. The
 * JsonTo helpers turn response text into model objects using the shared jsonSettings.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Student360Mobile.Models;

namespace Student360Mobile.Services
{
    public partial class VelneVoService
    {
        Task<HttpResponseMessage> Get(string action) => Send(action, null);

        Task<HttpResponseMessage> Post(string action, StringContent content) => Send(action, content);

        /// <summary>
        /// Each call creates and disposes its own HttpClient. The URL is SERVICEURI, then ADMIN,
        /// then "/" and the action, so action must not start with a slash.
        /// </summary>
        async Task<HttpResponseMessage> Send(string action, StringContent content)
        {
            using (var httpClient = new HttpClient())
            {
                // Token.Login must already hold a login result, or reading access_token throws
                // before any request is sent.
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token.Login.access_token);
                var url = SERVICEURI + ADMIN + "/" + action;
                // A null body means GET and any other value means POST, which is how Get and Post
                // share this method.
                return content == null ? await httpClient.GetAsync(url) : await httpClient.PostAsync(url, content);
            }
        }

        /// <summary>
        /// All of these helpers use jsonSettings, so a change there affects every admin response
        /// parsed through them.
        /// </summary>
        static List<LookUpData> JsonToLookUpData(string json) => JsonConvert.DeserializeObject<List<LookUpData>>(json, jsonSettings);

        static List<CityStateZipLookup> JsonToCityStateZipLookup(string json) => JsonConvert.DeserializeObject<List<CityStateZipLookup>>(json, jsonSettings);

        static List<FamilyDataFields> JsonToFamilyDataFields(string json) => JsonConvert.DeserializeObject<List<FamilyDataFields>>(json, jsonSettings);

        static ParentPortalDataUpdateHouseholdAddressesDTO JsonToParentPortalDataUpdateHouseholdAddressesDTO(string json) => JsonConvert.DeserializeObject<ParentPortalDataUpdateHouseholdAddressesDTO>(json, jsonSettings);

        static ParentPortalDataUpdateStudentDTO JsonToParentPortalDataUpdateStudentDTO(string json) => JsonConvert.DeserializeObject<ParentPortalDataUpdateStudentDTO>(json, jsonSettings);
    }
}
