/*
 * Wraps the backend calls used by online registration (emergency contacts, custom forms,
 * attachments, address sync, re-enrollment), by school-year selection, by discipline referral
 * lookups and by the student summary card layout. Each method builds a request path from
 * SERVICEURI plus query values, most of them read from Globals (family, user, year, school,
 * language), and sends it through ServiceCall, passing a JSON body as the second argument when
 * there is one. Text responses are turned into DTOs with JsonConvert and the shared jsonSettings,
 * or into bools with bool.Parse, inside Task.Run. Most methods trace any exception through
 * Utilities.DebugTrace and return a default: a new DTO, an empty list or false. The Globals values
 * each method reads must be set before it is called, because a null there throws and the method
 * falls back to that default.
 */
using Student360Mobile.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace Student360Mobile.Services
{
    public partial class VelneVoService
    {
        /// <summary>
        /// Loads the emergency contacts for one registration screen of the current family and
        /// school year. It then attaches relationship lookup data so each contact and each of its
        /// associated students has a list to choose from and a preselected item. If the call or the
        /// parsing fails, the exception is traced and whatever was built so far is returned, which
        /// may be the empty DTO created up front.
        /// </summary>
        public async Task<OnlineRegistrationEmergencyContactsDTO> GetOnlineRegistrationEmergencyContacts(int onlineRegistrationLinkScreenId)
        {
            OnlineRegistrationEmergencyContactsDTO OREmrConDTO = new OnlineRegistrationEmergencyContactsDTO();

            try
            {
                
                if (Globals.onlineRegistrationFamilies.Where(o => o.FamilyId == Globals.FamilyIdUHD).Any())
                {
                    var x = Globals.onlineRegistrationFamilies.Where(o => o.FamilyId == Globals.FamilyIdUHD).Select(s => s.ParentType).FirstOrDefault();
                }
                // The family comes from Globals.FamilyIdUHD and the year from
                // Globals.ORUserPackets.YearId, so both must be loaded before this screen is
                // requested.
                string method = SERVICEURI + "Student/GetOnlineRegistrationEmergencyContacts?familyId=" + Globals.FamilyIdUHD.ToString() + string.Format("&yearId={0}",Globals.ORUserPackets.YearId) + string.Format("&onlineRegistrationLinkScreenId={0}", onlineRegistrationLinkScreenId);
                string responseString = await ServiceCall(method);

                if (!string.IsNullOrEmpty(responseString))
                {
                    // Parsing runs on a thread-pool thread through Task.Run. When the response is
                    // empty, the freshly constructed DTO is kept.
                    await Task.Run(() =>
                    {
                        OREmrConDTO = JsonConvert.DeserializeObject<OnlineRegistrationEmergencyContactsDTO>(responseString, jsonSettings);
                    });
                }

                // The relationship lookup is fetched once, and the same list instance is assigned
                // to every contact and every student below, so a change to one of these lists
                // shows up in all of them.
                List<LookUpData> studRelationship = await GetRelationshipLookup("",true);

                // ToList iterates over a copy of the detail collection, but each element is still
                // the same object, so the assignments inside change the returned DTO.
                foreach (var OREmrConDetail in OREmrConDTO.OnlineRegistrationEmergencyContactDetail.ToList())
                {

                    OREmrConDetail.RelationshipList = studRelationship;
                    // The preselected item is the first lookup entry whose Id equals
                    // RelationshipNew. If nothing matches, it is left null.
                    OREmrConDetail.RelationshipItem = studRelationship.Where(o => o.Id == OREmrConDetail.RelationshipNew).FirstOrDefault();
                    // The display name is last name, a space, then first name; LastNameNew "Lee"
                    // and FirstNameNew "Sam" give "Lee Sam".
                    OREmrConDetail.FullDisplayName = OREmrConDetail.LastNameNew + " " + OREmrConDetail.FirstNameNew;

                    foreach (var stud in OREmrConDetail.AssociatedStudents)
                    {
                        stud.RelationshipList = studRelationship;
                        // RelationshipTypeIdNew is turned into text before comparing, because
                        // lookup Ids are compared as strings; a value of 3 matches a lookup entry
                        // with Id "3".
                        stud.RelationshipItemChild = studRelationship.Where(o => o.Id == stud.RelationshipTypeIdNew.ToString()).FirstOrDefault();
                    }

                }

            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("GetOnlineRegistrationEmergencyContacts: " + ex.Message);
            }

            // On failure this can be a partly filled DTO, because the relationship loop may stop
            // midway.
            return OREmrConDTO;
        }

        /// <summary>
        /// Asks the server to remove the emergency contact data saved for one registration screen,
        /// on behalf of Globals.User.Id. It returns the server's bool answer, or false when the
        /// response is empty or the call throws.
        /// </summary>
        public async Task<bool> DeleteOnlineRegistrationEmergencyContactData(int onlineRegistrationLinkScreenId)
        {
            bool success = false;
            try
            {
                string method = SERVICEURI + "Student/DeleteOnlineRegistrationEmergencyContactData?onlineRegistrationLinkScreenId=" + onlineRegistrationLinkScreenId.ToString() + "&userId=" + Globals.User.Id.ToString() ;
                string responseString = await ServiceCall(method);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        // bool.Parse accepts only "true" or "false", ignoring case and surrounding
                        // whitespace. Any other text throws FormatException, which await rethrows
                        // into the catch, so the method returns false.
                        success = bool.Parse(responseString);
                    });
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("DeleteOnlineRegistrationEmergencyContactData: " + ex.Message);
            }
            return success;
        }

        /// <summary>
        /// Serializes the whole contacts DTO as the request body and tells the server through the
        /// newContact query value whether any contact is not yet stored.
        /// </summary>
        public async Task<bool> SaveOnlineRegistrationEmergencyContactData(OnlineRegistrationEmergencyContactsDTO data)
        {
            bool success = false;
            try
            {
                string postData = JsonConvert.SerializeObject(data);
             
                string NewContact = "0";
                //Set this flag
                if (data.OnlineRegistrationEmergencyContactDetail.Where(o => o.PeopleId <= 0).Any())
                {
                    NewContact = "1";
                }

                string method = SERVICEURI + "Student/SaveOnlineRegistrationEmergencyContactData?userId=" + Globals.User.Id.ToString()  + "&newContact=" + NewContact;
                // The serialized DTO goes as the second argument to ServiceCall. The reply is
                // parsed as a bool in the same way as the delete call.
                string responseString = await ServiceCall(method, postData);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        success = bool.Parse(responseString);
                    });
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("SaveOnlineRegistrationEmergencyContactData: " + ex.Message);
            }
            return success;
        }

        /// <summary>
        /// Fetches the custom form for one registration screen, localized by a numeric language id
        /// and tied to the current family, year and member. It returns a new empty DTO when the
        /// response is empty or anything throws.
        /// </summary>
        public async Task<OnlineRegistrationCustomFormDTO> GetOnlineRegistrationCustomForm(int onlineRegistrationLinkScreenId)
        {
            OnlineRegistrationCustomFormDTO CustomData = new OnlineRegistrationCustomFormDTO();

            try
            {
                // The language id stays "1" unless Globals.UserLanguage is exactly "fr" ("2"),
                // "es" ("3") or "pt" ("4"). Region-qualified codes such as "fr-CA" also fall back
                // to "1".
                string LanguageId = "1";

                if (Globals.UserLanguage == "fr")
                {
                    LanguageId = "2";
                }
                else if (Globals.UserLanguage == "es")
                {
                    LanguageId = "3";
                }
                else if (Globals.UserLanguage == "pt")
                {
                    LanguageId = "4";
                }


                if (Globals.onlineRegistrationFamilies.Where(o => o.FamilyId == Globals.FamilyIdUHD).Any())
                {
                    var x = Globals.onlineRegistrationFamilies.Where(o => o.FamilyId == Globals.FamilyIdUHD).Select(s => s.ParentType).FirstOrDefault();
                }

                // currentUserMemberId carries Globals.User.MemberId when Globals.DistrictLogin.V10
                // is true and Globals.User.Id otherwise. For example, with V10 false, MemberId 77
                // and Id 12, the value sent is "12".
                string MemberPeopleId = Globals.User.MemberId.ToString();

                if (Globals.DistrictLogin.V10==false)
                {
                    MemberPeopleId = Globals.User.Id.ToString();
                }



                // ayIdentifier is taken from ORUserPackets.YearDescription, while yearId comes
                // from ORUserPackets.YearId in the same packet object.
                string method = SERVICEURI + "Student/GetOnlineRegistrationCustomForm?familyId=" + Globals.FamilyIdUHD.ToString() + string.Format("&yearId={0}", Globals.ORUserPackets.YearId) + string.Format("&onlineRegistrationLinkScreenId={0}", onlineRegistrationLinkScreenId) + "&currentUserMemberId=" + MemberPeopleId + "&languageId=" + LanguageId + "&ayIdentifier=" + Globals.ORUserPackets.YearDescription;
                string responseString = await ServiceCall(method);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        CustomData = JsonConvert.DeserializeObject<OnlineRegistrationCustomFormDTO>(responseString, jsonSettings);
                    });
                }

               
            }
            catch(Exception ex)
            {
                Utilities.DebugTrace("GetOnlineRegistrationCustomForm:" + ex.Message);
            }

            return CustomData;
        }

        /// <summary>
        /// Deletes the saved custom form data for a screen. Unlike the emergency contact delete, it
        /// sends both Globals.User.Id and Globals.User.MemberId, always the member id, with no V10
        /// switch.
        /// </summary>
        public async Task<bool> DeleteOnlineRegistrationCustomFormData(int onlineRegistrationLinkScreenId)
        {
            bool success = false;
            try
            {
                // A missing Globals.User makes this line throw, and the method returns false
                // through the catch.
                string method = SERVICEURI + "Student/DeleteOnlineRegistrationCustomFormData?onlineRegistrationLinkScreenId=" + onlineRegistrationLinkScreenId.ToString() + "&userId=" + Globals.User.Id.ToString() + "&currentUserMemberId=" + Globals.User.MemberId.ToString();
                string responseString = await ServiceCall(method);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        success = bool.Parse(responseString);
                    });
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("DeleteOnlineRegistrationCustomFormData:" + ex.Message);
            }
            return success;
        }

        /// <summary>
        /// Posts the custom form DTO as JSON with the current user id and returns the server's bool
        /// reply, or false on an empty reply or an exception.
        /// </summary>
        public async Task<bool> SaveOnlineRegistrationCustomFormData(OnlineRegistrationCustomFormDTO data)
        {
            bool success = false;
            try
            {

                string postData = JsonConvert.SerializeObject(data);
              
                string method = SERVICEURI + "Student/SaveOnlineRegistrationCustomFormData?userId=" + Globals.User.Id.ToString();

                string responseString = await ServiceCall(method, postData);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        success = bool.Parse(responseString);
                    });
                }

            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("SaveOnlineRegistrationCustomFormData : " + ex.Message);

            }

            return success;
        }

        /// <summary>
        /// Returns the school years used by online registration. It prefers the cached
        /// Globals.YearList unless ForceGetAllYear is true or that cache is null or empty.
        /// </summary>
        public async Task<List<Year>> GetORYears(int StudentId = 0, int YearId = 0, bool ForceGetAllYear = false)
        {
            List<Year> years = new List<Year>();
          
            try
            {
                // When the cache is used, StudentId and YearId are ignored and the same list
                // instance held in Globals is returned, so a caller that changes it changes the
                // cache too.
                if (Globals.YearList != null && Globals.YearList.Any() && ForceGetAllYear == false)
                {
                    return Globals.YearList;
                }
                else
                {
                    string method = SERVICEURI + STUDENT;
                    method += "/GetORYears?YearId=" + YearId.ToString() + "&studentId=" + StudentId.ToString();
                   
                    // This is the only call in the file that passes a third argument to
                    // ServiceCall, with a null body and false. The fetched list is returned but
                    // not stored back into Globals.YearList, so later calls without
                    // ForceGetAllYear still depend on that cache being filled elsewhere.
                    string responseString = await ServiceCall(method, null, false);
                    if (!string.IsNullOrEmpty(responseString))
                    {
                        await Task.Run(() =>
                        {
                            years = JsonConvert.DeserializeObject<List<Year>>(responseString, jsonSettings);
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("Error getting years GetORYears -  " + ex.Message);
            }
            return years;
        }

        /// <summary>
        /// Fetches the registration years offered to the user. The server receives the flag for
        /// whether the user may add a student.
        /// </summary>
        public async Task<List<Year>> GetOnlineRegistrationYears(bool allowUserToAddStudent)
        {
            List<Year> years = new List<Year>();

            try
            {
                string method = SERVICEURI + STUDENT;
                // Interpolating a bool writes "True" or "False", so the query reads
                // allowUserToAddStudent=True, for example.
                method += $"/GetOnlineRegistrationYears?allowUserToAddStudent={allowUserToAddStudent}";
                string responseString = await ServiceCall(method);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        years = JsonConvert.DeserializeObject<List<Year>>(responseString, jsonSettings);
                    });
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("Error getting years GetOnlineRegistrationYears -  " + ex.Message);
            }
            return years;
        }

        /// <summary>
        /// Reads the selected student's saved card layout for the summary page and falls back to a
        /// built-in default layout when none comes back. Globals.SelectedStudent must be set;
        /// otherwise the lookup throws inside the try and the default layout is used.
        /// </summary>
        public async Task<List<StudentSummaryCard>> GetOneSISStudentSummaryAngularUserPreferences()
        {
            List<StudentSummaryCard> cards = new List<StudentSummaryCard>();
            try
            {
                string method = SERVICEURI + STUDENT;
                int studentId = Globals.SelectedStudent.Id;
                method += $"/GetUserPreferences?studentId={studentId}" + "&pageURL=/OneSISStudentSummaryAngular&subjectListId=0&subjectSection=&isDefaultPreferences=false";
               
                string responseString = await ServiceCall(method);

                if (!string.IsNullOrEmpty(responseString))
                {
                    // The response is expected to be an array whose first element holds the card
                    // list. That element's text is parsed again as a JSON array before being
                    // mapped to StudentSummaryCard objects.
                    JToken responseFormat = JToken.Parse(responseString);
                    if (responseFormat.HasValues)
                    {
                        // An empty first element, or a response with no child values, leaves cards
                        // empty so the default layout below applies.
                        if (!string.IsNullOrEmpty(responseFormat[0].ToString()))
                        {
                            var jresponse = JArray.Parse(responseFormat[0].ToString());
                            await Task.Run(() =>
                            {
                                cards = JsonConvert.DeserializeObject<List<StudentSummaryCard>>(jresponse.ToString(), jsonSettings);
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("GetOneSISStudentSummaryAngularUserPreferences-" + ex.Message);
            }
            // The default applies whenever no card was read: an empty response, a parsing or
            // service exception, or a saved list with zero cards.
            if (cards.Count == 0)
            {
                //create the default cards from json string
                 string defaultCards = "[ { title: \"Announcements\", component: \"announcementCard\", position: 0, columnPosition: \"L\", hasDetailCard: true, hasSummaryCard: false, display: \"Detail\", showInSettings: true, disabled: false, disabledMessage: \"\", v10: true, v9: true }, { title: \"Attendance\", component: \"attendanceCard\", position: 1, columnPosition: \"L\", hasDetailCard: true, hasSummaryCard: true, display: \"Summary\", showInSettings: true, disabled: false, disabledMessage: \"\", v10: true, v9: true }, { title: \"Assignments\", component: \"assignmentsCard\", position: 2, columnPosition: \"R\", hasDetailCard: true, hasSummaryCard: true, display: \"Summary\", showInSettings: true, disabled: false, disabledMessage: \"\", v10: true, v9: true }, { title: \"Current Grades\", component: \"currentGradesCard\", position: 3, columnPosition: \"L\", hasDetailCard: true, hasSummaryCard: false, display: \"Detail\", showInSettings: true, disabled: false, disabledMessage: \"\", v10: true, v9: true }, { title: \"District Defined Links\", component: \"districtDefinedLinksCard\", position: 4, columnPosition: \"L\", hasDetailCard: true, hasSummaryCard: false, display: \"Detail\", showInSettings: true, disabled: false, disabledMessage: \"\", v10: true, v9: true }, { title: \"Fees & Billing\", component: \"feeAndBillingCard\", position: 5, columnPosition: \"R\", hasDetailCard: true, hasSummaryCard: true, display: \"Summary\", showInSettings: true, disabled: false, disabledMessage: \"\", v10: true, v9: true }, { title: \"Meal Service Balance\", component: \"mealServiceCard\", position: 6, columnPosition: \"R\", hasDetailCard: true, hasSummaryCard: true, display: \"Summary\", showInSettings: true, disabled: false, disabledMessage: \"\", v10: true, v9: true }, { title: \"Student Schedule\", component: \"studentScheduleCard\", position: 7, columnPosition: \"R\", hasDetailCard: true, hasSummaryCard: false, display: \"Detail\", showInSettings: true, disabled: false, disabledMessage: \"\", v10: true, v9: true }, { title: \"Upcoming Events\", component: \"upcomingEventsCard\", position: 8, columnPosition: \"R\", hasDetailCard: true, hasSummaryCard: false, display: \"Detail\", showInSettings: true, disabled: false, disabledMessage: \"\", v10: true, v9: false }, { title: \"Calendar\", component: \"calendarCard\", position: 9, columnPosition: \"L\", hasDetailCard: true, hasSummaryCard: false, display: \"Detail\", showInSettings: true, disabled: false, disabledMessage: \"\", v10: true, v9: true } ]";
                // The default text defines ten cards at positions 0 through 9, split between
                // columns "L" and "R". Only "Upcoming Events" has v9 set to false. The property
                // names are unquoted, which Json.NET accepts when reading. This step sits outside
                // the try, so an exception here reaches the caller.
                await Task.Run(() =>
                {
                    cards = JsonConvert.DeserializeObject<List<StudentSummaryCard>>(defaultCards, jsonSettings);
                });
            }
            return cards;
        }

        /// <summary>
        /// Lists the referral places for Globals.SelectedSchool through the COUNSELOR path. It
        /// returns an empty list when nothing comes back or the call throws.
        /// </summary>
        public async Task<List<LookUpData>> GetDisciplineReferralPlacesLookup()
        {
            List<LookUpData> LookUpDataList = new List<LookUpData>();
            try
            {
                string method = SERVICEURI + COUNSELOR;
                method += $"/GetDisciplineReferralPlacesLookup?schoolId={Globals.SelectedSchool.SchoolID}" ;
                string responseString = await ServiceCall(method);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        LookUpDataList = JsonConvert.DeserializeObject<List<LookUpData>>(responseString, jsonSettings);
                    });
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }
            return LookUpDataList;
        }

        /// <summary>
        /// Lists functional motivations for discipline referrals through the literal "Student" path
        /// rather than the STUDENT constant. It sends no query values, so the result does not
        /// depend on the selected school or year.
        /// </summary>
        public async Task<List<LookUpData>> GetDisciplineReferralFunctionalMotivationLookup()
        {
            List<LookUpData> LookUpDataList = new List<LookUpData>();
            try
            {
                string method = SERVICEURI + "Student";
                method += $"/GetDisciplineReferralFunctionalMotivationLookup";
                string responseString = await ServiceCall(method);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        LookUpDataList = JsonConvert.DeserializeObject<List<LookUpData>>(responseString, jsonSettings);
                    });
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }
            return LookUpDataList;
        }

        /// <summary>
        /// Lists the incident types for the selected year and school, with profileArea fixed to
        /// Discipline. Globals.SelectedYear and Globals.SelectedSchool must both be set.
        /// </summary>
        public async Task<List<LookUpData>> GetDisciplineReferralIncidentLookup()
        {
            List<LookUpData> LookUpDataList = new List<LookUpData>();
            try
            {
                string method = SERVICEURI + COUNSELOR;
                method += $"/GetDisciplineReferralIncidentLookup?yearId={Globals.SelectedYear.Id}";
                method += $"&schoolId={Globals.SelectedSchool.SchoolID}";
                method += "&profileArea=Discipline";
                string responseString = await ServiceCall(method);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        LookUpDataList = JsonConvert.DeserializeObject<List<LookUpData>>(responseString, jsonSettings);
                    });
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }
            return LookUpDataList;
        }

        /// <summary>
        /// Loads the classroom discipline referrals for the selected year and school, optionally
        /// narrowed to one student, and keeps only entries with a positive Id. For V10 districts it
        /// also makes sure the staff student list in Globals is loaded.
        /// </summary>
        public async Task<List<ClassroomDisciplineReferralDTO>> GetClassroomDisciplineReferrals(bool showAllStaffEntries, int studentId, bool hideTeams)
        {
            List <ClassroomDisciplineReferralDTO> referralList = new List<ClassroomDisciplineReferralDTO>();
            try
            {
                string method = SERVICEURI + COUNSELOR;
                method += $"/GetClassroomDisciplineReferrals?yearId={Globals.SelectedYear.Id}"; 
                method += $"&schoolId={Globals.SelectedSchool.SchoolID}"; 
                method += "&showAllStaffEntries=" + showAllStaffEntries.ToString();
                method += "&AYIdentifier=" + Globals.SelectedYear.AYIdentifier;
                method += "&studentId=" + studentId.ToString();
                // statusId is always sent as 0. hideTeams is interpolated as "True" or "False".
                method += $"&hideTeams={hideTeams}&statusId=0";
                string responseString = await ServiceCall(method);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        referralList = JsonConvert.DeserializeObject<List<ClassroomDisciplineReferralDTO>>(responseString, jsonSettings);
                    });
                }

                // Entries with Id zero or below are dropped; ids 0, 15 and 22 leave 15 and 22.
                referralList = referralList.Where(o => o.Id > 0).ToList();
               

                //get student list for popup in tap command
                if (Globals.DistrictLogin.V10)
                {
                    // The staff student list is fetched only when Globals.StudentListByStaff is
                    // null or empty, so later calls reuse it. If this fetch throws, the already
                    // filtered referrals are still returned, because referralList was assigned
                    // before it.
                    if (Globals.StudentListByStaff == null || !Globals.StudentListByStaff.Any())
                    {
                        Globals.StudentListByStaff = await Globals.SisService.GetStudentsBySearchCriteria("", "", "", Globals.SelectedSchool.SchoolID.ToString(), Globals.StaffGeneralPreferences, false);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }
            return referralList;
        }

        /// <summary>
        /// Generic referral lookup for the selected year and school. The caller's type string is
        /// appended unchanged as the type query value.
        /// </summary>
        public async Task<List<LookUpData>>  GetDisciplineReferralLookups(string type)
        {
            List<LookUpData> LookUpDataList = new List<LookUpData>();
            try
            {
                string method = SERVICEURI + COUNSELOR;
                method += $"/GetDisciplineReferralLookups?yearId={Globals.SelectedYear.Id}";
                method += $"&schoolId={Globals.SelectedSchool.SchoolID}";
                method += "&type=" + type;
                string responseString = await ServiceCall(method);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        LookUpDataList = JsonConvert.DeserializeObject<List<LookUpData>>(responseString, jsonSettings);
                    });
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }
            return LookUpDataList;
        }

        /// <summary>
        /// Posts the registration student DTO as JSON and returns the matching-address DTO the
        /// server sends back. It returns a new empty DTO on an empty reply or an exception.
        /// </summary>
        public async Task<OnlineRegistrationMathcingAddressDTO> GetOnlineRegistrationSyncAddress(OnlineRegistrationStudentDTO data)
        {
            OnlineRegistrationMathcingAddressDTO result = new OnlineRegistrationMathcingAddressDTO();
            try
            {
                string method = SERVICEURI + "Student/GetOnlineRegistrationSyncAddress";
                string postData = JsonConvert.SerializeObject(data);
                string responseString = await ServiceCall(method, postData);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        result = JsonConvert.DeserializeObject<OnlineRegistrationMathcingAddressDTO>(responseString, jsonSettings);
                    });
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Posts a list of student detail DTOs to sync their addresses, keyed by
        /// Globals.User.MemberId, and returns the server's bool reply or false.
        /// </summary>
        public async Task<bool> ORStudentSyncStudentAddresses(List<OnlineRegistrationStudentDetailDTO> data)
        {
            bool success = false;
            try
            {

                string postData = JsonConvert.SerializeObject(data);

                string method = SERVICEURI + "Student/ORStudentSyncStudentAddresses?memberId=" + Globals.User.MemberId.ToString();
                string responseString = await ServiceCall(method, postData);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        success = bool.Parse(responseString);
                    });
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("ORStudentSyncStudentAddresses : " + ex.Message);
            }

            return success;
        }

        /// <summary>
        /// Asks the server to sync parent addresses for Globals.User.MemberId. No body is sent, and
        /// the reply is parsed as a bool.
        /// </summary>
        public async Task<bool> ORStudentSyncParentAddresses()
        {
            bool success = false;
            try
            {

                string method = SERVICEURI + "Student/ORStudentSyncParentAddresses?memberId=" + Globals.User.MemberId.ToString();
                string responseString = await ServiceCall(method);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        success = bool.Parse(responseString);
                    });
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("ORStudentSyncParentAddresses : " + ex.Message);
            }

            return success;
        }

        /// <summary>
        /// Deletes one attachment by document id for the current member and returns the server's
        /// bool reply, or false on an empty reply or an exception.
        /// </summary>
        public async Task<bool> DeleteOnlineRegistrationAttachment(int DocumentId)
        {
            bool success = false;
            try
            {
                string method = SERVICEURI + "Student/DeleteOnlineRegistrationAttachment?DocumentId=" + DocumentId.ToString() + "&memberId=" + Globals.User.MemberId.ToString();
                string responseString = await ServiceCall(method);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        success = bool.Parse(responseString);
                    });
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("DeleteOnlineRegistrationAttachment: " + ex.Message);
            }
            return success;
        }


        /// <summary>
        /// Posts the attachment DTO as JSON. The response text is never read, so true means only
        /// that ServiceCall finished without throwing.
        /// </summary>
        public async Task<bool> SaveOnlineRegistrationAttachment(OnlineRegistrationAttachmentsDTO data)
        {
            try
            {

                string postData = JsonConvert.SerializeObject(data);

                string method = SERVICEURI + "Student/SaveOnlineRegistrationAttachment";

                // The awaited result is discarded; any exception from serializing or sending lands
                // in the catch and yields false.
                await ServiceCall(method, postData);
                return true;
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Lists the students in the current user's family that can be re-enrolled for the given
        /// year. It returns an empty list on failure.
        /// </summary>
        public async Task<List<StudentEnrollmentDTO>> GetReEnrollStudentsList(int yearId)
        {
            List<StudentEnrollmentDTO> data = new List<StudentEnrollmentDTO>();

            try
            {

                // studentId is fixed at 0, and the family comes from Globals.User.FamilyId rather
                // than the FamilyIdUHD value used by the contact and form calls.
                string method = SERVICEURI + "Student/GetReEnrollStudentsList?studentId=0" + string.Format("&familyId={0}",Globals.User.FamilyId)+ "&yearId=" + yearId.ToString() ;
                string responseString = await ServiceCall(method);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        data = JsonConvert.DeserializeObject<List<StudentEnrollmentDTO>>(responseString, jsonSettings);
                    });
                }

            }
           
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return data;
        }

        /// <summary>
        /// Sends the given student and grade level id strings unchanged to mark students as new for
        /// the year and family. Like the attachment save, it returns true whenever ServiceCall
        /// completes and false only when something throws.
        /// </summary>
        public async Task<bool> MarkReEnrolStudentsAsNew(int yearId,string studentIds,string gradeLevelIds)
        {
            try
            {
                string method = SERVICEURI + "Student/MarkReEnrolStudentsAsNew?yearId=" + yearId.ToString() + string.Format("&familyId={0}",Globals.User.FamilyId) + "&studentIds=" + studentIds+ "&gradeLevelIds="+gradeLevelIds;
                // The server's reply is not inspected, so a reply reporting failure still returns
                // true.
                await ServiceCall(method);
                return true;
            }
            catch(Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
                return false;
            }
        }
    }
}
