/*
 * Reads and creates free and reduced meal applications over the web service.
 * GetFreeReducedMealAppAdults fetches the adults of one application by its Guid, and
 * CreateFreeReducedMealApp posts a new application as JSON and reads back the server's copy. Both
 * use the class's Get and Post helpers rather than ServiceCall. Both return null when the status
 * code is not a success, so callers must check for null before using the result.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Student360Mobile.Models;

using System.Collections.Generic;
using System.Net.Http.Headers;
using Xamarin.Forms;
using System.Security.Cryptography;
using Xamarin.Auth;
using Plugin.Media.Abstractions;
using Plugin.Media;
using System.Text;
using ZXing.Net.Mobile.Forms;
using System.IO.Compression;

namespace Student360Mobile.Services
{
    public partial class VelneVoService
    {
        public async Task<List<FreeReducedMealAppAdult>> GetFreeReducedMealAppAdults(Guid frMealApplicationId)
        {
            List<FreeReducedMealAppAdult> returnData = null;

            var response = await this.Get("GetFreeReducedMealAppAdults?frMealApplicationId=" + frMealApplicationId.ToString());

            if (response.IsSuccessStatusCode)
            {
                string responseString = await response.Content.ReadAsStringAsync();
                // Parsing runs on a thread pool task. It uses the shared jsonSettings, which skip
                // nulls and unknown members in the reply.
                await Task.Run(() => returnData = JsonConvert.DeserializeObject<List<FreeReducedMealAppAdult>>(responseString, jsonSettings));
            }

            return returnData;
        }

        public async Task<FreeReducedMealApp> CreateFreeReducedMealApp(FreeReducedMealApp freeReducedMealApp)
        {
            FreeReducedMealApp returnData = null;

            // The request body is written with the default serializer settings. jsonSettings
            // applies only when reading replies.
            string freeReducedMealAppString = JsonConvert.SerializeObject(freeReducedMealApp);
            StringContent content = new StringContent(freeReducedMealAppString, Encoding.UTF8, "application/json");
            var response = await this.Post("CreateFreeReducedMealApp", content);

            if (response.IsSuccessStatusCode)
            {
                string responseString = await response.Content.ReadAsStringAsync();
                await Task.Run(() => returnData = JsonConvert.DeserializeObject<FreeReducedMealApp>(responseString, jsonSettings));
            }

            return returnData;
        }
    }
}
