/*
 * Fetches reference lookups (grade levels, suffixes, marital status, languages, city/state/zip,
 * street directions and types, states, counties, family data fields) from the Student service,
 * fetches household and student data-update records, and posts household parent changes. Each
 * method builds a URL from SERVICEURI, sends it through ServiceCall, and parses non-empty response
 * text on a background task with a JsonTo… converter. Exceptions in that path are written to
 * Utilities.DebugTrace, and the method returns an empty list or a freshly constructed DTO. Several
 * lookups keep their result in Globals lists and return the stored list while it has items. The
 * LookUpData lookups turn the first entry with no description into a blank selectable row.
 */
using Acr.UserDialogs;
using Student360Mobile.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Student360Mobile.Services
{
    public partial class VelneVoService
    {

        /// <summary>
        /// Builds a query with yearId, QRFamily (a bool, so it concatenates as "True" or "False")
        /// and the academic-year identifier. Nothing is cached, so every call goes to the service.
        /// </summary>
        public async Task<List<LookUpData>> GetORGradeLevelLookup(bool QRFamily, int YearId, string ayIdentifier = "")
        {
            var LookUpDataList = new List<LookUpData>();
            var responseString = "";

            try
            {
                // An omitted or null identifier falls back to the selected year's. If
                // Globals.SelectedYear is unset, the exception is caught below and an empty list
                // is returned.
                if (string.IsNullOrEmpty(ayIdentifier))
                    ayIdentifier = Globals.SelectedYear.AYIdentifier;

                var uri = SERVICEURI + "Student/GetORGradeLevelLookup?yearId=" + YearId + "&QRFamily=" + QRFamily + "&ayIdentifier=" + ayIdentifier;

                // The third argument is passed as false here. Other lookups in this class take
                // that value from a parameter instead.
                var response = await ServiceCall(uri, null, false);

                responseString = response;

                if (!string.IsNullOrEmpty(responseString))
                {
                    // Parsing runs on the thread pool. The lambda assigns the captured local, and
                    // the await finishes before the list is read.
                    await Task.Run(() => LookUpDataList = JsonToLookUpData(responseString));
                }

            }
            catch (Exception e)
            {
                Utilities.DebugTrace(e.Message);
            }

            // Only the first entry whose description is null or empty is normalised. For example,
            // [{Code "X", CodeDescription ""}] becomes [{Code "", CodeDescription " "}]. Code is
            // cleared first because the second query finds that entry only while its description
            // is still empty.
            if (LookUpDataList.Any(o => string.IsNullOrEmpty(o.CodeDescription)))
            {
                LookUpDataList.Where(o => string.IsNullOrEmpty(o.CodeDescription)).FirstOrDefault().Code = "";
                LookUpDataList.Where(o => string.IsNullOrEmpty(o.CodeDescription)).FirstOrDefault().CodeDescription = " ";
            }

            return LookUpDataList;
        }

        /// <summary>
        /// Returns the cached Globals.SuffixList when it has items. Otherwise it fetches,
        /// normalises and stores the result.
        /// </summary>
        public async Task<List<LookUpData>> GetSuffixLookup(string ayIdentifier = "")
        {
            var LookUpDataList = new List<LookUpData>();
            var responseString = "";

            // An empty cached list does not count as cached. After a failed fetch stores an empty
            // list, the next call asks the service again.
            if (Globals.SuffixList != null && Globals.SuffixList.Any())
            {
                return Globals.SuffixList;
            }
            try
            {
                if (string.IsNullOrEmpty(ayIdentifier))
                    ayIdentifier = Globals.SelectedYear.AYIdentifier;

                var uri = SERVICEURI + "Student/GetSuffixLookup?ayIdentifier=" + ayIdentifier;

                var response = await ServiceCall(uri, null, false);

                responseString = response;

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => LookUpDataList = JsonToLookUpData(responseString));
                }

            }
            catch (Exception e)
            {
                Utilities.DebugTrace(e.Message);
            }

            if (LookUpDataList.Any(o => string.IsNullOrEmpty(o.CodeDescription)))
            {
                LookUpDataList.Where(o => string.IsNullOrEmpty(o.CodeDescription)).FirstOrDefault().Code = "";
                LookUpDataList.Where(o => string.IsNullOrEmpty(o.CodeDescription)).FirstOrDefault().CodeDescription = " ";
            }

            // The cache is replaced even when the fetch produced nothing.
            Globals.SuffixList = LookUpDataList;

            return LookUpDataList;
        }

        /// <summary>
        /// No year parameter is sent. The authorised flag is passed straight through to
        /// ServiceCall.
        /// </summary>
        public async Task<List<LookUpData>> GetMaritalStatusLookup(bool authorised = true)
        {
            var LookUpDataList = new List<LookUpData>();
            var responseString = "";

            try
            {

                var uri = SERVICEURI + "Student/GetMaritalStatusLookup";

                var response = await ServiceCall(uri, null, authorised);

                responseString = response;

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => LookUpDataList = JsonToLookUpData(responseString));
                }

            }
            catch (Exception e)
            {
                Utilities.DebugTrace(e.Message);
            }

            if (LookUpDataList.Where(o => string.IsNullOrEmpty(o.CodeDescription)).Count() > 0)
            {
                LookUpDataList.Where(o => string.IsNullOrEmpty(o.CodeDescription)).FirstOrDefault().Code = "";
                LookUpDataList.Where(o => string.IsNullOrEmpty(o.CodeDescription)).FirstOrDefault().CodeDescription = " ";
            }

            return LookUpDataList;
        }

        /// <summary>
        /// Same flow as the marital-status lookup, against the language endpoint, with no caching.
        /// </summary>
        public async Task<List<LookUpData>> GetLanguageLookup(bool useAuthentication = true)
        {
            var LookUpDataList = new List<LookUpData>();
            var responseString = "";

            try
            {

                var uri = SERVICEURI + "Student/GetLanguageLookup";

                var response = await ServiceCall(uri, null, useAuthentication);

                responseString = response;

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => LookUpDataList = JsonToLookUpData(responseString));
                }

            }
            catch (Exception e)
            {
                Utilities.DebugTrace(e.Message);
            }

            if (LookUpDataList.Where(o => string.IsNullOrEmpty(o.CodeDescription)).Count() > 0)
            {
                LookUpDataList.Where(o => string.IsNullOrEmpty(o.CodeDescription)).FirstOrDefault().Code = "";
                LookUpDataList.Where(o => string.IsNullOrEmpty(o.CodeDescription)).FirstOrDefault().CodeDescription = " ";
            }

            return LookUpDataList;
        }

        /// <summary>
        /// Returns CityStateZipLookup items. Unlike the LookUpData lookups, no blank-row
        /// normalisation is applied.
        /// </summary>
        public async Task<List<CityStateZipLookup>> GetCityStateZipLookup(bool useAuthentication = true)
        {
            var LookUpDataList = new List<CityStateZipLookup>();
            var responseString = "";

            try
            {
                var uri = SERVICEURI + "Student/GetCityStateZipCodeLookup";

                var response = await ServiceCall(uri, null, useAuthentication);

                responseString = response;

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => LookUpDataList = JsonToCityStateZipLookup(responseString));
                }

            }
            catch (Exception e)
            {
                Utilities.DebugTrace(e.Message);
            }

            return LookUpDataList;
        }

        /// <summary>
        /// When CombineCodeDesc is set, each description is rewritten in place as "Code -
        /// Description".
        /// </summary>
        public async Task<List<LookUpData>> GetStreetDirectionLookup(bool CombineCodeDesc = false, string ayIdentifier = "", bool useAuthentication = true)
        {
            var LookUpDataList = new List<LookUpData>();

            // This method reads Globals.DirectionList but does not store its own result there. A
            // cached list is returned as it is, whatever CombineCodeDesc holds.
            if (Globals.DirectionList != null && Globals.DirectionList.Any())
            {
                return Globals.DirectionList;
            }

            var responseString = "";
            try
            {

                // This check is an exact comparison with "", so a null identifier is not replaced
                // and is sent as an empty value.
                if (ayIdentifier == "")
                    ayIdentifier = Globals.SelectedYear.AYIdentifier;

                var uri = SERVICEURI + "Student/GetStreetDirectionLookup?ayIdentifier=" + ayIdentifier;

                var response = await ServiceCall(uri, null, useAuthentication);

                responseString = response;

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => LookUpDataList = JsonToLookUpData(responseString));
                }

            }
            catch (Exception e)
            {
                Utilities.DebugTrace(e.Message);
            }

            if (LookUpDataList.Where(o => string.IsNullOrEmpty(o.CodeDescription)).Count() > 0)
            {
                LookUpDataList.Where(o => string.IsNullOrEmpty(o.CodeDescription)).FirstOrDefault().Code = "";
                LookUpDataList.Where(o => string.IsNullOrEmpty(o.CodeDescription)).FirstOrDefault().CodeDescription = " ";
            }

            // Runs after the blank-row step. Code "N" with "North" becomes "N - North", and the
            // blank row (Code "", description " ") becomes " - ", because whitespace-only parts
            // are replaced by "".
            if (CombineCodeDesc)
                foreach (LookUpData lookupdata in LookUpDataList)
                {
                    lookupdata.CodeDescription = (string.IsNullOrWhiteSpace(lookupdata.Code) ? "" : lookupdata.Code) + " - " +
                        (string.IsNullOrWhiteSpace(lookupdata.CodeDescription) ? "" : lookupdata.CodeDescription);
                }

            return LookUpDataList;
        }

        /// <summary>
        /// Fetches street types with the same normalisation and optional "Code - Description"
        /// merging as the direction lookup. It has no caching.
        /// </summary>
        public async Task<List<LookUpData>> GetStreetTypeLookup(bool CombineCodeDesc = false, string ayIdentifier = "", bool useAuthentication = true)
        {
            var LookUpDataList = new List<LookUpData>();
            var responseString = "";
            try
            {
                if (ayIdentifier == "")
                    ayIdentifier = Globals.SelectedYear.AYIdentifier;

                var uri = SERVICEURI + "Student/GetStreetTypeLookup?ayIdentifier=" + ayIdentifier;

                var response = await ServiceCall(uri, null, useAuth: false);

                responseString = response;

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => LookUpDataList = JsonToLookUpData(responseString));
                }

            }
            catch (Exception e)
            {
                Utilities.DebugTrace(e.Message);
            }

            if (LookUpDataList.Where(o => string.IsNullOrEmpty(o.CodeDescription)).Count() > 0)
            {
                LookUpDataList.Where(o => string.IsNullOrEmpty(o.CodeDescription)).FirstOrDefault().Code = "";
                LookUpDataList.Where(o => string.IsNullOrEmpty(o.CodeDescription)).FirstOrDefault().CodeDescription = " ";

            }
            if (LookUpDataList.Where(o => o.CodeDescription == null).Count() > 0)
            {
                LookUpDataList.Where(o => o.CodeDescription == null).FirstOrDefault().CodeDescription = ".";
            }
            if (CombineCodeDesc)
                foreach (LookUpData lookupdata in LookUpDataList)
                {
                    lookupdata.CodeDescription = (string.IsNullOrWhiteSpace(lookupdata.Code) ? "" : lookupdata.Code) + " - " + 
                        (string.IsNullOrWhiteSpace(lookupdata.CodeDescription) ? "" : lookupdata.CodeDescription);
                }

            return LookUpDataList;
        }

        /// <summary>
        /// Returns the cached Globals.StateList when it has items. Otherwise it fetches from the
        /// country-state endpoint, normalises the result and stores it.
        /// </summary>
        public async Task<List<LookUpData>> GetStateLookup(string ayIdentifier = "", bool useAuthentication = true)
        {
            var LookUpDataList = new List<LookUpData>();
            var responseString = "";

            if (Globals.StateList != null && Globals.StateList.Any())
            {
                return Globals.StateList;
            }
            try
            {
                if (ayIdentifier == "")
                    ayIdentifier = Globals.SelectedYear.AYIdentifier;

                var uri = SERVICEURI + "Student/GetCountryStateLookup?ayIdentifier=" + ayIdentifier;

                var response = await ServiceCall(uri, null, useAuthentication);

                responseString = response;

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => LookUpDataList = JsonToLookUpData(responseString));
                }

            }
            catch (Exception e)
            {
                Utilities.DebugTrace(e.Message);
            }

            if (LookUpDataList.Where(o => string.IsNullOrEmpty(o.CodeDescription)).Count() > 0)
            {
                LookUpDataList.Where(o => string.IsNullOrEmpty(o.CodeDescription)).FirstOrDefault().Code = "";
                LookUpDataList.Where(o => string.IsNullOrEmpty(o.CodeDescription)).FirstOrDefault().CodeDescription = " ";
            }

            // Any list, including an empty one, is stored here. Only a list with items satisfies
            // the cache check on the next call.
            Globals.StateList = LookUpDataList;

            return LookUpDataList;
        }

        /// <summary>
        /// Returns the cached Globals.CountyList, or else fetches the list, optionally adds a
        /// leading blank row, normalises it and stores it.
        /// </summary>
        public async Task<List<LookUpData>> GetCountyLookup(bool SkipBlankRow = false, string ayIdentifier = "", bool useAuthentication = true)
        {
            var LookUpDataList = new List<LookUpData>();
            var responseString = "";

            // The cache counts only when some entry has a non-empty Code. A stored list holding
            // nothing but the inserted blank row is fetched again on the next call.
            if (Globals.CountyList != null && Globals.CountyList.Any(o => !string.IsNullOrEmpty(o.Code)))
            {
                return Globals.CountyList;
            }
            try
            {
                if (ayIdentifier == "")
                    ayIdentifier = Globals.SelectedYear.AYIdentifier;

                var uri = SERVICEURI + "Student/GetCountryLookup?ayIdentifier=" + ayIdentifier;

                var response = await ServiceCall(uri, null, useAuthentication);

                responseString = response;

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => LookUpDataList = JsonToLookUpData(responseString));
                }

            }
            catch (Exception e)
            {
                Utilities.DebugTrace(e.Message);
            }

            // Unless SkipBlankRow is set, a blank row is guaranteed at the top whenever no entry
            // already has an empty Code.
            if(!SkipBlankRow)
            {
                if (LookUpDataList.Where(o => string.IsNullOrEmpty(o.Code)).Count() == 0)
                {
                    // After a failed fetch, the list is just this row. The next step then changes
                    // its description from "" to " ", giving [{Id "0", Code "", CodeDescription "
                    // "}].
                    LookUpDataList.Insert(0, new LookUpData { Id = "0", CodeDescription = "", Code = "" });
                }
            }

            // The inserted row sits at index 0 with an empty description, so when it was added it
            // is the entry this step changes.
            if (LookUpDataList.Where(o => string.IsNullOrEmpty(o.CodeDescription)).Count() > 0)
            {
                LookUpDataList.Where(o => string.IsNullOrEmpty(o.CodeDescription)).FirstOrDefault().Code = "";
                LookUpDataList.Where(o => string.IsNullOrEmpty(o.CodeDescription)).FirstOrDefault().CodeDescription = " ";
            }

            // The list is stored even when the blank row is its only entry. The cache test above
            // then ignores it.
            Globals.CountyList = LookUpDataList;

            return LookUpDataList;

        }

        /// <summary>
        /// Returns Globals.FamilyDataFieldsList when it has entries. Otherwise it fetches the
        /// fields without storing them in that global.
        /// </summary>
        public async Task<List<FamilyDataFields>> GetFamilyDataFields(bool authorise = true)
        {
            var FamilyDataFieldsList = new List<FamilyDataFields>();
            var responseString = "";

            // Uses Count rather than Any, so an empty list leads to a fresh fetch.
            if (Globals.FamilyDataFieldsList != null && Globals.FamilyDataFieldsList.Count > 0)
            {
                return Globals.FamilyDataFieldsList;
            }

            try
            {
                var uri = SERVICEURI + "Student/GetFamilyDataFields";

                var response = await ServiceCall(uri, null, authorise);

                responseString = response;

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => FamilyDataFieldsList = JsonToFamilyDataFields(responseString));
                }
            }
            catch (Exception e)
            {
                Utilities.DebugTrace(e.Message);
            }

            return FamilyDataFieldsList;
        }

        /// <summary>
        /// Serialises the DTO to JSON, posts it together with the current user's Id, and reads the
        /// reply as a boolean.
        /// </summary>
        public async Task<bool> SaveParentPortalDataUpdateHouseholdParentData(ParentPortalDataUpdateHouseholdParentsDTO data)
        {
            bool success = false;
            var responseString = "";

            try
            {
                var content = Newtonsoft.Json.JsonConvert.SerializeObject(data);
                var uri = SERVICEURI + "Student/SaveParentPortalDataUpdateHouseholdParentData?userId=" + Globals.User.Id;

                var response = await ServiceCall(uri, content);

                responseString = response;

                if (!string.IsNullOrEmpty(responseString))
                {
                    // Convert.ToBoolean accepts "true" or "false" in any letter case. Any other
                    // text throws FormatException, which the catch below turns into a false
                    // result.
                    await Task.Run(() => success = Convert.ToBoolean(responseString));
                }
            }
            catch (Exception e)
            {
                Utilities.DebugTrace(e.Message);
            }

            return success;
        }

        /// <summary>
        /// The DTO created here is returned unchanged when the response is empty or an exception is
        /// caught.
        /// </summary>
        public async Task<ParentPortalDataUpdateHouseholdAddressesDTO> GetParentPortalDataUpdateHouseholdAddresses(int familyId)
        {
            var returnData = new ParentPortalDataUpdateHouseholdAddressesDTO();
            var responseString = "";

            try
            {
                // The family id and the current user's MemberId go in the query. If Globals.User
                // is unset, the exception is caught and the empty DTO is returned.
                var uri = SERVICEURI + "Student/GetParentPortalDataUpdateHouseholdAddresses?familyId=" + familyId + "&currentUserMemberId=" + Globals.User.MemberId;
                var response = await ServiceCall(uri);

                responseString = response;

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => returnData = JsonToParentPortalDataUpdateHouseholdAddressesDTO(responseString));
                }

            }
            catch (Exception e)
            {
                Utilities.DebugTrace(e.Message);
            }

            return returnData;
        }

        /// <summary>
        /// Builds a query from familyId, the current member and the selected year, adds a
        /// parentType for the family held in Globals.FamilyIdUHD, and parses the reply into a
        /// student DTO.
        /// </summary>
        public async  Task<ParentPortalDataUpdateStudentDTO> GetParentPortalDataUpdateStudent(int familyId)
        {
            var returnData = new ParentPortalDataUpdateStudentDTO();
            var responseString = "";

            try
            {
                // When the district login has V10 set, the caller's familyId is replaced by 0
                // before the URL is built.
                if (Globals.DistrictLogin.V10)
                {
                    familyId = 0;
                }

                var uri = SERVICEURI + "Student/GetParentPortalDataUpdateStudent?familyId=" + familyId + "&currentUserMemberId=" + Globals.User.MemberId 
                    + "&yearId=" + Globals.SelectedYear.Id;

                //DE231072: get parent type for this student
                var parentType = "";
                // Takes the ParentType of the first online-registration family whose FamilyId
                // equals Globals.FamilyIdUHD. When no family matches, parentType stays "".
                if (Globals.onlineRegistrationFamilies.Any(o => o.FamilyId == Globals.FamilyIdUHD))
                {
                    parentType = Globals.onlineRegistrationFamilies
                        .Where(o => o.FamilyId == Globals.FamilyIdUHD)
                        .Select(o => o.ParentType)
                        .FirstOrDefault();
                }
                // The parameter is always appended. An empty or null parentType produces
                // "&parentType=" with no value.
                uri = uri + "&parentType=" + parentType;

                var response = await ServiceCall(uri);

                responseString = response;

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => returnData = JsonToParentPortalDataUpdateStudentDTO(responseString));
                }
            }
            catch (Exception e)
            {
                Utilities.DebugTrace(e.Message);
            }

            return returnData;
        }
    }

}
