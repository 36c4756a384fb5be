/*
 * Wraps the service's "Parent Portal Data Update" and lookup endpoints as async methods that build
 * a query string from SERVICEURI and the current selections in Globals (user, year, school,
 * district login). Each method passes the request to ServiceCall, deserializes any non-empty JSON
 * reply with Newtonsoft, and catches every exception inside itself, logs its message through
 * Utilities.DebugTrace and returns a default. Getters return a freshly created empty DTO or list
 * when no data comes back. Save and delete methods report success as a bool that is true only when
 * the reply string is non-empty. The gender, ethnicity and lives-with lookups are cached in
 * Globals after their first non-empty load.
 */
using System;
using System.Web;
using System.Net.Http;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Student360Mobile.Models;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Acr.UserDialogs;
using SQLite;
using Student360Mobile;
using Xamarin.Forms;
using Xamarin.Essentials;
using Forms9Patch;

namespace Student360Mobile.Services
{
    public partial class VelneVoService
    {
        #region Parent Portal Data Update

        /// <summary>
        /// Loads the family's emergency contacts for the selected year, then decorates each contact
        /// for display: a background colour, a joined full name, a relationship description, and
        /// the relationship picker data for each associated student. On any exception it returns
        /// whatever it has built so far, which may be the empty DTO created at the start or a
        /// partly decorated one.
        /// </summary>
        public async Task<ParentPortalDataUpdateEmergencyContactsDTO> GetParentPortalDataUpdateEmergencyContacts(int familyId)
        {
            string responseString = "";
            ParentPortalDataUpdateEmergencyContactsDTO EmergencyContactData = new ParentPortalDataUpdateEmergencyContactsDTO();

            try
            {
                // When the district login has V10 set, the family id the caller passed is replaced
                // with 0 before the request is built; the delete and non-resident getter methods
                // below do the same.
                if (Globals.DistrictLogin.V10)
                {
                    familyId = 0;
                }
                // The onlineRegistrationLinkScreenId parameter is sent as the literal text
                // "undefined", not as a number.
                var uri = SERVICEURI + "Student/GetParentPortalDataUpdateEmergencyContacts?familyId=" + familyId + "&yearId=" + Globals.SelectedYear.Id + "&onlineRegistrationLinkScreenId=undefined";

                responseString = await ServiceCall(uri);

                if (!String.IsNullOrEmpty(responseString))
                {
                    // Deserialization runs on a thread-pool task and is awaited. If the reply is
                    // empty, EmergencyContactData stays the empty DTO created above.
                    await Task.Run(() =>
                        EmergencyContactData = JsonConvert.DeserializeObject<ParentPortalDataUpdateEmergencyContactsDTO>(responseString));
                }

                // The relationship lookup is fetched once, before the loop, and reused for every
                // contact and every student rather than being requested for each row.
                var RelationshipLookupList = await GetRelationshipLookup("", true);

                // The loop reads the contact-detail collection straight from the DTO, so it relies
                // on deserialization or the DTO's own constructor to have created that collection.
                foreach (var EmergencyParent in EmergencyContactData.ParentPortalDataUpdateEmergencyContactDetail)
                {
                    // A contact without a positive PeopleId is shown orange.
                    if (EmergencyParent.PeopleId <= 0)
                        EmergencyParent.BGColor = IxroliaColors.IxroliaOrange;

                    // This test runs after the orange one, so red wins: a contact with PeopleId 0
                    // that is also flagged RemoveContact ends up red.
                    if (EmergencyParent.RemoveContact)
                        EmergencyParent.BGColor = IxroliaColors.IxroliaRed;

                    // The middle name and its trailing space are added only when it is non-empty.
                    // For example, "Ann" + "Marie" + "Lee" gives "Ann Marie Lee", while "Ann" with
                    // a null middle name and "Lee" gives "Ann Lee".
                    EmergencyParent.FullDisplayName = EmergencyParent.FirstName + " " +
                    ((EmergencyParent.MiddleName == null || String.IsNullOrEmpty(EmergencyParent.MiddleName)) ? "" : EmergencyParent.MiddleName + " ") +
                    EmergencyParent.LastName;
                    // Finds the lookup entry whose Id equals RelationshipNew. When nothing
                    // matches, the null-conditional operator leaves the description null instead
                    // of throwing.
                    EmergencyParent.RelationshipDescription = RelationshipLookupList.FirstOrDefault(o => o.Id == EmergencyParent.RelationshipNew)?.CodeDescription;

                    // Every associated student gets the same shared lookup list instance as its
                    // picker source.
                    foreach (var student in EmergencyParent.AssociatedStudents)
                    {
                        student.RelationshipList = RelationshipLookupList;
                        // Only a positive RelationshipTypeIdNew selects an item. It is turned into
                        // a string so it can be compared with the lookup Id; for 0 or below,
                        // RelationshipItem keeps its deserialized value.
                        if (student.RelationshipTypeIdNew > 0)
                        {
                            student.RelationshipItem = RelationshipLookupList.Where(o => o.Id == student.RelationshipTypeIdNew.ToString()).FirstOrDefault();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged; callers get no signal that the load failed
                // apart from the data they receive.
                Utilities.DebugTrace(ex.Message);
            }

            return EmergencyContactData;
        }

        /// <summary>
        /// Posts the emergency-contact DTO as JSON with the current user id. Success means only
        /// that the reply was non-empty; the reply's content is not inspected.
        /// </summary>
        public async Task<bool> SaveParentPortalDataUpdateEmergencyContactData(ParentPortalDataUpdateEmergencyContactsDTO data)
        {
            string responseString = "";

            bool success = false;
            try
            {
                // The JSON body goes to ServiceCall as its second argument, which is what
                // separates these save calls from the plain GET-style calls.
                string JsonString = JsonConvert.SerializeObject(data);

                var uri = SERVICEURI + "Student/SaveParentPortalDataUpdateEmergencyContactData?userId=" + Globals.User.Id;

                responseString = await ServiceCall(uri, JsonString);

                // The Task.Run wrapper just sets the flag on a pool thread. The result is the same
                // as assigning true directly, and that pattern is repeated in every bool-returning
                // method here.
                if (!String.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                        success = true);
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return success;
        }

        /// <summary>
        /// Asks the service to delete the family's pending emergency-contact update and returns
        /// true when the reply is non-empty.
        /// </summary>
        public async Task<bool> DeleteParentPortalDataUpdateEmergencyContactData(int familyId)
        {
            string responseString = "";

            bool success = false;
            try
            {
                // Same V10 override as in the emergency-contact getter, so under V10 the delete
                // request always carries familyId=0.
                if (Globals.DistrictLogin.V10)
                {
                    familyId = 0;
                }
                var uri = SERVICEURI + "Student/DeleteParentPortalDataUpdateEmergencyContactData?familyId=" + familyId;

                responseString = await ServiceCall(uri);

                if (!String.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                        success = true);
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return success;
        }

        /// <summary>
        /// Posts the student-section update as JSON with the current user id and reports a
        /// non-empty reply as success.
        /// </summary>
        public async Task<bool> SaveParentPortalDataUpdateStudent(ParentPortalDataUpdateStudentDTO data)
        {
            string responseString = "";

            bool success = false;
            try
            {
                string JsonString = JsonConvert.SerializeObject(data);

                var uri = SERVICEURI + "Student/SaveParentPortalDataUpdateStudentData?userId=" + Globals.User.Id;

                responseString = await ServiceCall(uri, JsonString);

                if (!String.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                        success = true);
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return success;
        }

        /// <summary>
        /// Deletes the student-section update for a family. The family id is sent as given, without
        /// the V10 override.
        /// </summary>
        public async Task<bool> DeleteParentPortalDataUpdateStudent(int familyId)
        {
            string responseString = "";

            bool success = false;
            try
            {
                // Both the family id and the current user's MemberId identify what is deleted.
                var uri = SERVICEURI + "Student/DeleteParentPortalDataUpdateStudentData?familyId=" + familyId + "&currentUserMemberId=" + Globals.User.MemberId;

                responseString = await ServiceCall(uri);

                if (!String.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                        success = true);
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return success;
        }

        /// <summary>
        /// Loads the non-resident parents for a family, returning an empty DTO when the reply is
        /// empty or the call throws.
        /// </summary>
        public async Task<ParentPortalDataUpdateNonResidentParentsDTO> GetParentPortalDataUpdateNonResidentParents(int familyId)
        {
            string responseString = "";
            ParentPortalDataUpdateNonResidentParentsDTO NonResParentData = new ParentPortalDataUpdateNonResidentParentsDTO();

            try
            {
                if (Globals.DistrictLogin.V10)
                {
                    familyId = 0;
                }
                // After the V10 override, the user id is also sent so the server can scope the
                // result to the current user.
                var uri = SERVICEURI + "Student/GetParentPortalDataUpdateNonResidentParents?familyId=" + familyId + "&userId=" + Globals.User.Id;

                responseString = await ServiceCall(uri);

                if (!String.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                        NonResParentData = JsonConvert.DeserializeObject<ParentPortalDataUpdateNonResidentParentsDTO>(responseString));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return NonResParentData;
        }

        /// <summary>
        /// Posts non-resident parent changes as JSON, keyed by user id, and treats a non-empty
        /// reply as success.
        /// </summary>
        public async Task<bool> SaveParentPortalDataUpdateNonResidentParentData(ParentPortalDataUpdateNonResidentParentsDTO data)
        {
            string responseString = "";

            bool success = false;
            try
            {
                string JsonString = JsonConvert.SerializeObject(data);

                var uri = SERVICEURI + "Student/SaveParentPortalDataUpdateNonResidentParentData?userId=" + Globals.User.Id;

                responseString = await ServiceCall(uri, JsonString);

                if (!String.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                        success = true);
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return success;
        }

        /// <summary>
        /// Deletes the non-resident parent update for a family. Unlike the getter, it sends the
        /// family id as given, with no V10 override.
        /// </summary>
        public async Task<bool> DeleteParentPortalDataUpdateNonResidentParentData(int familyId)
        {
            string responseString = "";

            bool success = false;
            try
            {
                var uri = SERVICEURI + "Student/DeleteParentPortalDataUpdateNonResidentParentData?familyId=" + familyId;

                responseString = await ServiceCall(uri);

                if (!String.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                        success = true);
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return success;
        }

        /// <summary>
        /// Loads the health and medical section for the selected year and the current member. It
        /// takes no family id, so scope comes only from Globals.
        /// </summary>
        public async Task<ParentPortalDataUpdateHealthMedicalDTO> GetParentPortalDataUpdateHealthMedical()
        {
            string responseString = "";
            ParentPortalDataUpdateHealthMedicalDTO MedicalData = new ParentPortalDataUpdateHealthMedicalDTO();
            try
            {
                // Both values are read from Globals when the call is made, so a selected year and
                // a signed-in user must already be set before it runs.
                var uri = SERVICEURI + "Student/GetParentPortalDataUpdateHealthMedical?yearId=" + Globals.SelectedYear.Id + "&currentUserMemberId=" + Globals.User.MemberId;

                responseString = await ServiceCall(uri);

                if (!String.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                        MedicalData = JsonConvert.DeserializeObject<ParentPortalDataUpdateHealthMedicalDTO>(responseString));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return MedicalData;
        }

        /// <summary>
        /// Deletes the health and medical update identified only by the current user's MemberId.
        /// </summary>
        public async Task<bool> DeleteParentPortalDataUpdateHealthMedical()
        {
            string responseString = "";

            bool success = false;
            try
            {
                var uri = SERVICEURI + "Student/DeleteParentPortalDataUpdateHealthMedicalData?currentUserMemberId=" + Globals.User.MemberId;

                responseString = await ServiceCall(uri);

                if (!String.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                        success = true);
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return success;
        }

        /// <summary>
        /// Posts health and medical changes as JSON with both the selected year and the user id.
        /// </summary>
        public async Task<bool> SaveParentPortalDataUpdateHealthMedicalData(ParentPortalDataUpdateHealthMedicalDTO data)
        {
            string responseString = "";

            bool success = false;
            try
            {
                string JsonString = JsonConvert.SerializeObject(data);

                var uri = SERVICEURI + "Student/SaveParentPortalDataUpdateHealthMedicalData?yearId=" + Globals.SelectedYear.Id + "&userId=" + Globals.User.Id;

                responseString = await ServiceCall(uri, JsonString);

                if (!String.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                        success = true);
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return success;
        }

        /// <summary>
        /// Returns gender codes. It serves Globals.GenderList when that list holds at least one
        /// item, and otherwise fetches the codes and stores the result there.
        /// </summary>
        public async Task<List<LookUpData>> GetGenderTypeLookup()
        {
            string responseString = "";
            var LookUpDataList = new List<LookUpData>();
            // A null list or an empty cached list both trigger a new fetch, so an earlier empty
            // result does not stop later calls from trying again.
            if (Globals.GenderList != null && Globals.GenderList.Any())
            {
                return Globals.GenderList;
            }

            try
            {
                var uri = SERVICEURI + "Student/GetGenderTypeLookup";

                // The lookup calls pass three extra arguments (false, false, 0) to ServiceCall,
                // unlike the parent-portal calls above.
                responseString = await ServiceCall(uri, null, false, false, 0);

                if (!String.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                        LookUpDataList = JsonConvert.DeserializeObject<List<LookUpData>>(responseString));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            // Only the first entry with a null or empty CodeDescription is changed, to a single
            // space. For example, descriptions ["", "Female", null] become [" ", "Female", null].
            if (LookUpDataList.Where(o => String.IsNullOrEmpty(o.CodeDescription)).Count() > 0)
            {
                LookUpDataList.Where(o => String.IsNullOrEmpty(o.CodeDescription)).FirstOrDefault().CodeDescription = " ";
            }

            // The list is cached even when it is empty; because of the Any() check above, an empty
            // cache is ignored and refetched next time.
            Globals.GenderList = LookUpDataList;

            return LookUpDataList;
        }

        /// <summary>
        /// Ethnicity lookup using the same cache-then-fetch flow as the gender lookup, backed by
        /// Globals.EthnicityList.
        /// </summary>
        public async Task<List<LookUpData>> GetEthnicityTypeLookup()
        {
            var LookUpDataList = new List<LookUpData>();
            if (Globals.EthnicityList != null && Globals.EthnicityList.Any())
            {
                return Globals.EthnicityList;
            }
            try
            {
                string responseString = "";

                var uri = SERVICEURI + "Student/GetEthnicityTypeLookup";

                responseString = await ServiceCall(uri, null, false, false, 0);

                if (!String.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                        LookUpDataList = JsonConvert.DeserializeObject<List<LookUpData>>(responseString));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }
            if (LookUpDataList.Where(o => String.IsNullOrEmpty(o.CodeDescription)).Count() > 0)
            {
                LookUpDataList.Where(o => String.IsNullOrEmpty(o.CodeDescription)).FirstOrDefault().CodeDescription = " ";
            }
            Globals.EthnicityList = LookUpDataList;
            return LookUpDataList;
        }

        /// <summary>
        /// Race lookup with no Globals cache: every call goes to the service, then the first blank
        /// description is set to a space.
        /// </summary>
        public async Task<List<LookUpData>> GetRaceTypeLookup()
        {
            var LookUpDataList = new List<LookUpData>();
            try
            {
                string responseString = "";

                var uri = SERVICEURI + "Student/GetRaceTypeLookup";

                responseString = await ServiceCall(uri, null, false, false, 0);

                if (!String.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                        LookUpDataList = JsonConvert.DeserializeObject<List<LookUpData>>(responseString));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            if (LookUpDataList.Where(o => String.IsNullOrEmpty(o.CodeDescription)).Count() > 0)
            {
                LookUpDataList.Where(o => String.IsNullOrEmpty(o.CodeDescription)).FirstOrDefault().CodeDescription = " ";
            }

            return LookUpDataList;
        }

        /// <summary>
        /// Lives-with lookup, cached in Globals.LivesWithList in the same way as gender and
        /// ethnicity.
        /// </summary>
        public async Task<List<LookUpData>> GetLivesWithLookup()
        {
            var LookUpDataList = new List<LookUpData>();
            if (Globals.LivesWithList != null && Globals.LivesWithList.Any())
            {
                return Globals.LivesWithList;
            }
            try
            {
                string responseString = "";

                var uri = SERVICEURI + "Student/GetLivesWithLookup";

                responseString = await ServiceCall(uri, null, false, false, 0);

                if (!String.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                        LookUpDataList = JsonConvert.DeserializeObject<List<LookUpData>>(responseString));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            if (LookUpDataList.Where(o => String.IsNullOrEmpty(o.CodeDescription)).Count() > 0)
            {
                LookUpDataList.Where(o => String.IsNullOrEmpty(o.CodeDescription)).FirstOrDefault().CodeDescription = " ";
            }

            // Stored after the blank-description step, so later cached reads return the adjusted
            // entries.
            Globals.LivesWithList = LookUpDataList;

            return LookUpDataList;
        }

        /// <summary>
        /// Medical-condition lookup for the selected academic year. It is not cached, and it uses
        /// the plain ServiceCall overload rather than the one with extra arguments.
        /// </summary>
        public async Task<List<LookUpData>> GetMedicalConditionLookup()
        {
            string responseString = "";
            var LookUpDataList = new List<LookUpData>();
            try
            {
                // The academic year is sent as its AYIdentifier rather than its Id, so the lookup
                // follows the year selected when the call is made.
                var uri = SERVICEURI + "Student/GetMedicalConditionLookup?ayIdentifier=" + Globals.SelectedYear.AYIdentifier;

                responseString = await ServiceCall(uri);

                if (!String.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                        LookUpDataList = JsonConvert.DeserializeObject<List<LookUpData>>(responseString));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            if (LookUpDataList.Where(o => String.IsNullOrEmpty(o.CodeDescription)).Count() > 0)
            {
                LookUpDataList.Where(o => String.IsNullOrEmpty(o.CodeDescription)).FirstOrDefault().CodeDescription = " ";
            }

            return LookUpDataList;
        }

        /// <summary>
        /// Posts household address changes and, unlike the other save methods, returns the reply as
        /// a list of strings. It returns an empty list when the reply is empty or the call throws.
        /// </summary>
        public async Task<List<string>> SaveParentPortalDataUpdateHouseholdAddressData(ParentPortalDataUpdateHouseholdAddressesDTO data)
        {
            string responseString = "";

            var returnData = new List<string>();
            try
            {
                string JsonString = JsonConvert.SerializeObject(data);

                var uri = SERVICEURI + "Student/SaveParentPortalDataUpdateHouseholdAddressData?userId=" + Globals.User.Id;

                responseString = await ServiceCall(uri, JsonString);

                // Whatever strings the server sends come straight back to the caller; this method
                // gives them no meaning of its own.
                if (!String.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                        returnData = JsonConvert.DeserializeObject<List<string>>(responseString));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return returnData;
        }

        /// <summary>
        /// Deletes the household parent update for a family and the current member, and returns
        /// true on a non-empty reply.
        /// </summary>
        public async Task<bool> DeleteParentPortalDataUpdateHouseholdParentData(int familyId)
        {
            string responseString = "";

            bool success = false;
            try
            {
                var uri = SERVICEURI + "Student/DeleteParentPortalDataUpdateHouseholdParentData?familyId=" + familyId + "&currentUserMemberId=" + Globals.User.MemberId;

                responseString = await ServiceCall(uri);

                if (!String.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                        success = true);
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return success;
        }

        /// <summary>
        /// Deletes the household address update for a family and the current member, using the same
        /// non-empty-reply rule for success.
        /// </summary>
        public async Task<bool> DeleteParentPortalDataUpdateHouseholdAddressData(int familyId)
        {
            string responseString = "";

            bool success = false;
            try
            {
                var uri = SERVICEURI + "Student/DeleteParentPortalDataUpdateHouseholdAddressData?familyId=" + familyId + "&currentUserMemberId=" + Globals.User.MemberId;

                responseString = await ServiceCall(uri);

                if (!String.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                        success = true);
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return success;
        }

        /// <summary>
        /// Fetches the current user's permission entries for the selected year and school. It
        /// returns an empty list when nothing comes back or the request fails.
        /// </summary>
        public async Task<List<UserPermission>> GetUserPermission()
        {
            string responseString = "";

            var dataList = new List<UserPermission>();
            try
            {
                var uri = SERVICEURI + "Student/GetUserPermission?yearId=" + Globals.SelectedYear.Id + "&schoolId=" + Globals.SelectedSchool.SchoolID;

                responseString = await ServiceCall(uri);

                if (!String.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                        dataList = JsonConvert.DeserializeObject<List<UserPermission>>(responseString));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return dataList;
        }

        /// <summary>
        /// Loads communication log entries for a student in the selected year and school, returning
        /// an empty list on an empty reply or an exception.
        /// </summary>
        public async Task<List<CommunicationLogDTO>> GetCommunicationLog(int LogId, int StudentId, bool singleLineNote, int ShowOtherStaff)
        {
            string responseString = "";

            var logList = new List<CommunicationLogDTO>();
            try
            {
                // ShowOtherStaff is sent as the staffId parameter and LogIds as the literal text
                // "null". The bool goes through C#'s ToString, so singleLineNote = true is sent as
                // "singleLineNote=True".
                var uri = SERVICEURI + "Classroom/GetCommunicationLog?yearId=" + Globals.SelectedYear.Id + "&studentId=" + StudentId +
                    "&schoolId=" + Globals.SelectedSchool.SchoolID + "&staffId=" + ShowOtherStaff + "&LogId=" + LogId + "&LogIds=null&singleLineNote=" + singleLineNote;

                responseString = await ServiceCall(uri);

                if (!String.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                        logList = JsonConvert.DeserializeObject<List<CommunicationLogDTO>>(responseString));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return logList;
        }

        /// <summary>
        /// Communication log types for the selected academic year, with the first blank description
        /// replaced by a space.
        /// </summary>
        public async Task<List<LookUpData>> GetCommunicationLogTypes()
        {
            string responseString = "";

            var dataList = new List<LookUpData>();
            try
            {
                var uri = SERVICEURI + "Student/GetCommunicationLogTypesLookup?ayIdentifier=" + Globals.SelectedYear.AYIdentifier;

                responseString = await ServiceCall(uri);

                if (!String.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                        dataList = JsonConvert.DeserializeObject<List<LookUpData>>(responseString));
                }

                // Here the blank-description step runs inside the try, so an exception it raises
                // is logged and the method still returns the list.
                if (dataList.Where(o => String.IsNullOrEmpty(o.CodeDescription)).Count() > 0)
                {
                    dataList.Where(o => String.IsNullOrEmpty(o.CodeDescription)).FirstOrDefault().CodeDescription = " ";
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return dataList;
        }

        /// <summary>
        /// Fetches the document types for the selected school and blanks the first empty
        /// description to a space, inside the try as in the log-types lookup.
        /// </summary>
        public async Task<List<LookUpData>> GetORFormDocumentType()
        {
            string responseString = "";

            var dataList = new List<LookUpData>();
            try
            {
                var uri = SERVICEURI + "Student/GetORFormDocumentType?schoolId=" + Globals.SelectedSchool.SchoolID;

                responseString = await ServiceCall(uri);

                if (!String.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                        dataList = JsonConvert.DeserializeObject<List<LookUpData>>(responseString));
                }
                // As with the other lookups, only the first blank description becomes a space; any
                // later blank entries keep their empty value.
                if (dataList.Where(o => String.IsNullOrEmpty(o.CodeDescription)).Count() > 0)
                {
                    dataList.Where(o => String.IsNullOrEmpty(o.CodeDescription)).FirstOrDefault().CodeDescription = " ";
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return dataList;
        }
        #endregion
    }
}
