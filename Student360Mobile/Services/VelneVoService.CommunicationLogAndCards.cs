/*
 * Client calls for communication logs, lookup codes, student dashboard cards and online
 * registration. Each method builds a query URL from SERVICEURI and the selected student, year,
 * school or user in Globals, then awaits ServiceCall; delete and save pass a second string as a
 * body, and the other methods pass only the URL. Non-empty responses are parsed with Json.NET
 * inside Task.Run. An exception inside a method's try block is logged with Utilities.DebugTrace,
 * and the method returns its starting value, such as an empty list, false or "en", so callers
 * cannot tell a failure from an empty result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Net.Http;
using System.Net.Security;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Student360Mobile.Models;
using Xamarin.Auth;
using Student360Mobile.Services;
using Device = Xamarin.Essentials.DeviceInfo;

namespace Student360Mobile.Services
{
    public partial class VelneVoService
    {
        /// <summary>
        /// Takes no query parameters, so the result does not depend on the selected year or
        /// student.
        /// </summary>
        public async Task<List<LookUpData>> GetCommunicationLogPersonCodesLookup()
        {
            var dataList = new List<LookUpData>();
            try
            {
                var requestUrl = SERVICEURI + "Student/GetCommunicationLogPersonCodesLookup";
                var response = await ServiceCall(requestUrl);
                var responseString = response;
                if (!string.IsNullOrEmpty(responseString))
                {

                    // The lambda reassigns the captured dataList, so the awaited Task.Run must
                    // finish before the return. A response body of JSON null makes Json.NET return
                    // null, and the method then returns null instead of an empty list.
                    await Task.Run(() =>
                    {
                        dataList = new List<LookUpData>();
                        dataList = JsonConvert.DeserializeObject<List<LookUpData>>(responseString);
                    });
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }
            return dataList;
        }


        public async Task<List<LookUpData>> GetCommunicationLogResultLookup()
        {
            var dataList = new List<LookUpData>();
            try
            {
                // The lookup is scoped to the selected year's AYIdentifier.
                var requestUrl = SERVICEURI + "Student/GetCommunicationLogResultLookup?" + "ayIdentifier=" + Globals.SelectedYear.AYIdentifier;
                var response = await ServiceCall(requestUrl);
                var responseString = response;
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        dataList = new List<LookUpData>();
                        dataList = JsonConvert.DeserializeObject<List<LookUpData>>(responseString);
                    });
                }
                // When DistrictLogin.V10 is set, each description gets its code in front; for
                // example Code "R2" with description "Reached" becomes "R2 - Reached". The list is
                // parsed fresh on every call, so the prefix is never added twice.
                if (dataList.Count > 0 && Globals.DistrictLogin.V10)
                {
                    foreach (var item in dataList)
                    {
                        item.CodeDescription = item.Code + " - " + item.CodeDescription;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }
            return dataList;
        }


        public async Task<List<LookUpData>> GetStudentRegCodesLookup(int regType)
        {
            var dataList = new List<LookUpData>();
            try
            {
                // regType is passed through unchanged, and ayIdentifier ties the codes to the
                // selected year.
                var requestUrl = SERVICEURI + "Student/GetStudentRegCodes?" + "regType=" + regType.ToString() + "&ayIdentifier=" + Globals.SelectedYear.AYIdentifier; 
                var response = await ServiceCall(requestUrl);
                var responseString = response;
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        dataList = new List<LookUpData>();
                        dataList = JsonConvert.DeserializeObject<List<LookUpData>>(responseString);
                    });
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }
            return dataList;
        }
        /// <summary>
        /// Calls the overload with an empty body. The result is true only when the response parses
        /// as JSON true; an empty response or an exception gives false.
        /// </summary>
        public async Task<bool> DeleteCommunicationLog(int CommunicationLogId)
        {
            var success = false;
            try
            {
                var requestUrl = SERVICEURI + "Classroom/DeleteCommunicationLog?logId=" + CommunicationLogId.ToString();
                var response = await ServiceCall(requestUrl, string.Empty);
                var responseString = response;
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        success = JsonConvert.DeserializeObject<bool>(responseString);
                    });
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }
            return success;

        }
        public async Task<bool> SaveCommunicationLog(CommunicationLogDTO data)
        {
            var returnData = false;
            try
            {
                // The whole DTO is sent as the body, while year and school come from Globals
                // rather than from data.
                var jsonData = JsonConvert.SerializeObject(data);
                var requestUrl = SERVICEURI + "Classroom/SaveCommunicationLog?yearId=" + Globals.SelectedYear.Id.ToString() + "&schoolId=" + Globals.SelectedSchool.SchoolID.ToString();
                var response = await ServiceCall(requestUrl, jsonData);
                var responseString = response;
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        // Success means only that the response text was non-empty; its content is
                        // not parsed, so any non-empty body yields true.
                        returnData = !string.IsNullOrEmpty(responseString);
                    });
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }
            return returnData;
        }

        public async Task<List<ParentStudentLinksDTO>> GetParentStudentLinks(int studentId)
        {
            var linksList = new List<ParentStudentLinksDTO>();
            try
            {
                // The student comes from the argument, but the year always comes from the selected
                // year.
                var requestUrl = SERVICEURI + "Student/GetParentStudentLinks?yearId=" + Globals.SelectedYear.Id.ToString() + "&studentId=" + studentId.ToString();
                var response = await ServiceCall(requestUrl);
                var responseString = response;
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        linksList = new List<ParentStudentLinksDTO>();
                        linksList = JsonConvert.DeserializeObject<List<ParentStudentLinksDTO>>(responseString);
                    });
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }
            return linksList;
        }

        public async Task<List<OnlineRegistrationFamilies>> GetOnlineRegistrationFamilies(bool isUHD)
        {
            var linksList = new List<OnlineRegistrationFamilies>();
            try
            {
                // string.Format writes the bool as "True" or "False" in the query.
                var requestUrl = SERVICEURI + "Student/GetOnlineRegistrationFamilies?yearId=" + Globals.SelectedYear.Id.ToString() + "&userId=" + Globals.User.Id.ToString() + string.Format("&isUHD={0}", isUHD);
                var response = await ServiceCall(requestUrl);
                var responseString = response;
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        linksList = new List<OnlineRegistrationFamilies>();
                        linksList = JsonConvert.DeserializeObject<List<OnlineRegistrationFamilies>>(responseString);
                    });
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }
            return linksList;
        }

        /// <summary>
        /// Returns an empty string when the current host has online registration turned off,
        /// without calling the server.
        /// </summary>
        public async Task<string> GetOnlineRegistrationStatus()
        {
            string status = "";
            try
            {
                if (!Globals.CurrentHost.EnableOnlineRegistration)
                {
                    return "";
                }
                else
                {
                    var requestUrl = SERVICEURI + STUDENT + string.Format("/GetOnlineRegistrationStatus?yearId={0}",Globals.SelectedYear.Id);
                    status = await ServiceCall(requestUrl);
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            // After double quotes are stripped, a "submitted" or "approved" status in any letter
            // case is reported as an empty string, the same as when the feature is off or the call
            // failed. A body such as "\"Pending\"" is returned as Pending.
            if (status.Replace("\"", "").ToLower() == "submitted" || status.Replace("\"", "").ToLower() == "approved")
            {
                return "";
            }
            return status.Replace("\"", "");
        }

        public async Task<List<RecentEvent>> GetStudentRecentEvents()
        {
            var events = new List<RecentEvent>();
            try
            {
                // Only when DistrictLogin.V10 is set does this call the server; otherwise it
                // returns an empty list and sends no request.
                if (Globals.DistrictLogin.V10)
                {
                    var requestUrl = SERVICEURI + "Student/GetStudentRecentEvents" +
                                         string.Format("?studentId={0}", Globals.SelectedStudent.Id) +
                                         string.Format("&memId={0}", Globals.User.MemberId) +
                                         string.Format("&yearId={0}", Globals.SelectedYear.Id) +
                                         "&optionalInstanceIds=";
                    var response = await ServiceCall(requestUrl);
                    var responseString = response;
                    if (!string.IsNullOrEmpty(responseString))
                    {
                        await Task.Run(() =>
                        {
                            events = new List<RecentEvent>();
                            events = JsonConvert.DeserializeObject<List<RecentEvent>>(responseString);
                        });

                    }
                }
            }
            catch (Exception ex)
            {
                 Utilities.DebugTrace("GetStudentRecentEvents" + ex.Message);
            }
            return events;
        }


        public async Task<List<CardAnnouncement>> GetCardAnnouncements()
        {
            var cardAnnouncements = new List<CardAnnouncement>();
            try
            {
                // schoolDomain falls back to 0 when the student has no current enrollment, so the
                // request still goes out with that value.
                var requestUrl = SERVICEURI + STUDENT + string.Format("/GetCardAnnouncements?studentId={0}", Globals.SelectedStudent.Id) +
                                                       string.Format("&loginId={0}", Globals.User.Id) +
                                                       string.Format("&schoolDomain={0}", Globals.SelectedStudent.CurrentEnrollment?.SchoolId ?? 0) +
                                                       string.Format("&userType={0}", Globals.User.UserType) +
                                                       string.Format("&yearId={0}", Globals.SelectedYear.Id);
                var response = await ServiceCall(requestUrl);
                var responseString = response;
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {

                        cardAnnouncements = new List<CardAnnouncement>();
                        cardAnnouncements = JsonConvert.DeserializeObject<List<CardAnnouncement>>(responseString);
                    });
                }
            }
            catch (Exception ex)
            {

                Utilities.DebugTrace("GetCardAnnouncements-" + ex.Message);
            }
            return cardAnnouncements;
        }
        public async Task<List<CardAttendance>> GetCardAttendance()
        {
            var cardAttendance = new List<CardAttendance>();
            try
            {
                // Sends both AYIdentifier and yearId for the selected year, and 0 for the school
                // when there is no current enrollment.
                var requestUrl = SERVICEURI + STUDENT + string.Format("/GetCardAttendance?studentId={0}", Globals.SelectedStudent.Id) +
                                                        string.Format("&schoolDomain={0}", Globals.SelectedStudent.CurrentEnrollment?.SchoolId ?? 0) +
                                                        "&AYIdentifier=" + Globals.SelectedYear.AYIdentifier +
                                                         string.Format("&yearId={0}", Globals.SelectedYear.Id);

                var response = await ServiceCall(requestUrl);
                var responseString = response;
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {

                        cardAttendance = new List<CardAttendance>();
                        cardAttendance = JsonConvert.DeserializeObject<List<CardAttendance>>(responseString);
                    });
                }
            }

            catch (Exception ex)
            {
                Utilities.DebugTrace("GetCardAttendance-" + ex.Message);
            }

            return cardAttendance;
        }
        public async Task<List<CardFeesAndBilling>> GetCardFeesAndBilling()
        {
            var cardFees = new List<CardFeesAndBilling>();
            try
            {
                // Same query shape as the attendance card; only the endpoint and result type
                // differ.
                var requestUrl = SERVICEURI + STUDENT + string.Format("/GetCardFeesAndBilling?studentId={0}", Globals.SelectedStudent.Id) +
                                                string.Format("&schoolDomain={0}", Globals.SelectedStudent.CurrentEnrollment?.SchoolId ?? 0) +
                                                 "&AYIdentifier=" + Globals.SelectedYear.AYIdentifier +
                                                string.Format("&yearId={0}", Globals.SelectedYear.Id);
                var response = await ServiceCall(requestUrl);
                var responseString = response;
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        cardFees = new List<CardFeesAndBilling>();
                        cardFees = JsonConvert.DeserializeObject<List<CardFeesAndBilling>>(responseString);

                    });
                }
            }

            catch (Exception ex)
            {
                Utilities.DebugTrace("GetCardFeesAndBilling-" + ex.Message);
            }
            return cardFees;
        }


        public async Task<List<CardAssignment>> GetCardAssignmnets()
        {
            var cardAssignments = new List<CardAssignment>();
            try
            {
                // gradingPeriodId is always 0 here.
                var requestUrl = SERVICEURI + STUDENT + string.Format("/GetCardAssignments?studentId={0}", Globals.SelectedStudent.Id) +
                                             string.Format("&schoolDomain={0}", Globals.SelectedStudent.CurrentEnrollment?.SchoolId ?? 0) +
                                              "&AYIdentifier=" + Globals.SelectedYear.AYIdentifier +
                                              "&gradingPeriodId=0" +
                                             string.Format("&yearId={0}", Globals.SelectedYear.Id);
                var response = await ServiceCall(requestUrl);
                var responseString = response;
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        cardAssignments = new List<CardAssignment>();
                        cardAssignments = JsonConvert.DeserializeObject<List<CardAssignment>>(responseString);
                    });
                }
            }

            catch (Exception ex)
            {
                Utilities.DebugTrace("GetCardAssignmnets-" + ex.Message);
            }


            return cardAssignments;
        }
        public async Task<List<CardGrade>> GetCardStudentGrades()
        {
            var cardGrades = new List<CardGrade>();
            try
            {
                // gradingPeriodId is always 0 here too, with the same student, school and year
                // values as the assignments card.
                var requestUrl = SERVICEURI + STUDENT + string.Format("/GetCardStudentGrades?studentId={0}", Globals.SelectedStudent.Id) +
                                                string.Format("&schoolDomain={0}", Globals.SelectedStudent.CurrentEnrollment?.SchoolId ?? 0) +
                                                 "&AYIdentifier=" + Globals.SelectedYear.AYIdentifier +
                                                  "&gradingPeriodId=0" +
                                                  string.Format("&yearId={0}", Globals.SelectedYear.Id);
                var response = await ServiceCall(requestUrl);
                var responseString = response;
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        cardGrades = new List<CardGrade>();
                        cardGrades = JsonConvert.DeserializeObject<List<CardGrade>>(responseString);
                    });
                }
            }

            catch (Exception ex)
            {
                Utilities.DebugTrace("GetCardStudentGrades-" + ex.Message);
            }

            return cardGrades;
        }




        /// <summary>
        /// Asks for one calendar month, from day 1 to the month's last day. For month 2 of a leap
        /// year, DaysInMonth gives 29, so the range ends on day 29. A month outside 1 to 12 makes
        /// the DateTime constructor throw ArgumentOutOfRangeException, which is logged, and the
        /// method returns an empty list.
        /// </summary>
        public async Task<List<CardCalendar>> GetCardStudentCalendar(int month, int year)
        {
            var cardCalendar = new List<CardCalendar>();
            try
            {
                var startDate = new DateTime(year, month, 1);
                var endDate = new DateTime(year, month, DateTime.DaysInMonth(year, month));
                var requestUrl = SERVICEURI + "Student/GetCardStudentCalendar" +
                                        string.Format("?studentId={0}", Globals.SelectedStudent.Id) +
                                        string.Format("&schoolDomain={0}", Globals.SelectedStudent.CurrentEnrollment?.SchoolId ?? 0) +
                                        "&AYIdentifier=" + Globals.SelectedYear.AYIdentifier +
                                        string.Format("&userType={0}", Globals.User.UserType) +
                                        string.Format(CultureInfo.InvariantCulture, "&startDate={0:MM/dd/yyyy}", startDate) +
                                        string.Format(CultureInfo.InvariantCulture, "&endDate={0:MM/dd/yyyy}", endDate) +
                                        string.Format("&yearId={0}", Globals.SelectedYear.Id);
                var response = await ServiceCall(requestUrl);
                var responseString = response;
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        cardCalendar = new List<CardCalendar>();
                        cardCalendar = JsonConvert.DeserializeObject<List<CardCalendar>>(responseString);
                    });
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("GetCardStudentCalendar-" + ex.Message);
            }
            return cardCalendar;
        }
        public async Task<List<CardStudentSchedule>> GetCardStudentSchedule()
        {
            var cardSchedule = new List<CardStudentSchedule>();
            try
            {
                // Uses the same student, school and year values as the other card calls.
                var requestUrl = SERVICEURI + STUDENT + string.Format("/GetCardStudentSchedule?studentId={0}", Globals.SelectedStudent.Id) +
                     string.Format("&schoolDomain={0}", Globals.SelectedStudent.CurrentEnrollment?.SchoolId ?? 0) +
                     "&AYIdentifier=" + Globals.SelectedYear.AYIdentifier +
                     string.Format("&yearId={0}", Globals.SelectedYear.Id);
                var response = await ServiceCall(requestUrl);
                var responseString = response;
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        cardSchedule = new List<CardStudentSchedule>();
                        cardSchedule = JsonConvert.DeserializeObject<List<CardStudentSchedule>>(responseString);
                    });
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("GetCardStudentSchedule-" + ex.Message);
            }
            return cardSchedule;
        }
        public async Task<List<CardMealService>> GetCardMealService()
        {
            var cardMeals = new List<CardMealService>();
            try
            {
                // Same query shape as the schedule card; only the endpoint and result type differ.
                var requestUrl = SERVICEURI + STUDENT + string.Format("/GetCardMealService?studentId={0}", Globals.SelectedStudent.Id) +
                                         string.Format("&schoolDomain={0}", Globals.SelectedStudent.CurrentEnrollment?.SchoolId ?? 0) +
                                          "&AYIdentifier=" + Globals.SelectedYear.AYIdentifier +
                                          string.Format("&yearId={0}", Globals.SelectedYear.Id);
                var response = await ServiceCall(requestUrl);
                var responseString = response;
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        cardMeals = new List<CardMealService>();
                        cardMeals = JsonConvert.DeserializeObject<List<CardMealService>>(responseString);

                    });
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("GetCardMealService-" + ex.Message);
            }
            return cardMeals;
        }
        public async Task<List<CardUpcomingEvent>> GetCardUpcomingEvents()
        {
            var cardUpcomingEvents = new List<CardUpcomingEvent>();
            try
            {
                // This card sends userType and AYIdentifier but no yearId.
                var requestUrl = SERVICEURI + STUDENT + string.Format("/GetCardUpcomingEvents?studentId={0}", Globals.SelectedStudent.Id) +
                                                        string.Format("&schoolDomain={0}", Globals.SelectedStudent.CurrentEnrollment?.SchoolId ?? 0) +
                                                         "&AYIdentifier=" + Globals.SelectedYear.AYIdentifier +
                                                          string.Format("&userType={0}", Globals.User.UserType);

                var response = await ServiceCall(requestUrl);
                var responseString = response;
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        cardUpcomingEvents = new List<CardUpcomingEvent>();
                        cardUpcomingEvents = JsonConvert.DeserializeObject<List<CardUpcomingEvent>>(responseString);
                    });
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("GetCardUpcomingEvents-" + ex.Message);
            }
            return cardUpcomingEvents;
        }

        /// <summary>
        /// The response is ignored, so callers get no sign of success; a failure is only logged.
        /// </summary>
        public async Task DeleteCommunicationLogAttachment(int attachmentId)
        {
            try
            {
                var requestUrl = SERVICEURI + CLASSROOM + string.Format("/DeleteCommunicationLogAttachment?Id={0}", attachmentId);
                await ServiceCall(requestUrl, "");
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("Error deleting online payment " + ex.Message);
            }
        }

        /// <summary>
        /// The default values act as markers: an empty familyId is replaced by Globals.FamilyIdUHD,
        /// and yearId 0 by the selected year.
        /// </summary>
        public async Task<OnlineRegistrationDTO> GetOnlineRegistrationUserPacket(string familyId = "", bool allowUserToAddStudent = false, int yearId = 0)
        {
            var OnlineRegistrationUserPackes = new OnlineRegistrationDTO();
            try
            {
                var languageId = "1";// Default English
                if (Globals.UserLanguage == "fr")
                {
                    languageId = "2"; // French
                }
                else if (Globals.UserLanguage == "es")
                {
                    languageId = "3"; // Spanish
                }
                else if (Globals.UserLanguage == "pt")
                {
                    languageId = "4"; // Portugese
                }

                if (familyId == "")
                {
                    familyId = Globals.FamilyIdUHD.ToString();
                }

                if (yearId == 0)
                {
                    yearId = Globals.SelectedYear.Id;
                }

                string parentType = "";

                // parentType is looked up by Globals.FamilyIdUHD, not by the familyId argument.
                // With no match it stays empty and is sent as an empty parameter.
                if (Globals.onlineRegistrationFamilies.Where(o => o.FamilyId == Globals.FamilyIdUHD).Any())
                {
                    parentType = Globals.onlineRegistrationFamilies.Where(o => o.FamilyId == Globals.FamilyIdUHD).Select(o => o.ParentType).FirstOrDefault();
                }

                var requestUrl = SERVICEURI + STUDENT + string.Format("/GetOnlineRegistrationUserPacket?userId={0}", Globals.User.Id) + 
                    string.Format("&yearId={0}", yearId) +
                    "&languageId=" + languageId + 
                    "&allowUserToAddStudent=" + allowUserToAddStudent.ToString() + 
                    "&familyId=" + familyId + 
                    "&parentType=" + parentType;

                var response = await ServiceCall(requestUrl);
                var responseString = response;
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        OnlineRegistrationUserPackes = new OnlineRegistrationDTO();
                        OnlineRegistrationUserPackes = JsonConvert.DeserializeObject<OnlineRegistrationDTO>(responseString);
                    });
                }

                // For a "Nonresident Parent", forms are renumbered to close gaps: each pass takes
                // the form with the lowest Sequence at or above Counter and sets it to Counter.
                // Sequences 0, 2, 5 become 0, 1, 2.
                if (parentType == "Nonresident Parent")
                {
                    for (var Counter = 0; Counter <= OnlineRegistrationUserPackes.OnlineRegistrationForms.Count() - 1; Counter++)
                    {
                        OnlineRegistrationUserPackes.OnlineRegistrationForms.Where(o => o.Sequence >= Counter).OrderBy(o => o.Sequence).FirstOrDefault().Sequence = Counter;
                    }
                }

                // MaxForm is the highest Sequence after any renumbering, 2 in the example above.
                // It is left unchanged when there are no forms.
                if (OnlineRegistrationUserPackes?.OnlineRegistrationForms?.Any() == true)
                {
                    OnlineRegistrationUserPackes.MaxForm = OnlineRegistrationUserPackes.OnlineRegistrationForms.OrderByDescending(o => o.Sequence).FirstOrDefault().Sequence;
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("GetOnlineRegistrationUserPacket: " + ex.Message);
            }
            return OnlineRegistrationUserPackes;
        }

        public async Task<bool> SubmitOnlineRegistrationPacket(int ORPacketID)
        {
            var success = false;
            try
            {
                // Uses the same language-to-id mapping as the packet request.
                var languageId = "1";// Default English
                if (Globals.UserLanguage == "fr")
                {
                    languageId = "2"; // French
                }
                else if (Globals.UserLanguage == "es")
                {
                    languageId = "3"; // Spanish
                }
                else if (Globals.UserLanguage == "pt")
                {
                    languageId = "4"; // Portugese
                }

                // userId and currentUserMemberId both carry Globals.User.Id.
                var requestUrl = SERVICEURI + STUDENT + "/SubmitOnlineRegistrationPacket?Id=" + ORPacketID.ToString() + "&userId=" + Globals.User.Id.ToString() +
                    "&currentUserMemberId=" + Globals.User.Id.ToString() + "&languageId=" + languageId.ToString() + "&calledFromMobile=true";
                var response = await ServiceCall(requestUrl);
                var responseString = response;

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        // true only when the response parses as JSON true.
                        success = JsonConvert.DeserializeObject<bool>(responseString);

                    });
                }
            }

            catch (Exception ex)
            {
                Utilities.DebugTrace("SubmitOnlineRegistrationPacket : " + ex.Message);
            }
            return success;
        }

        public async Task<string> GetUserLanguage()
        {
            var Language = "en";
            try
            {
                // studentId is User.StudentId only when User.Id is 0, and 0 otherwise; for example
                // Id 0 and StudentId 42 send studentId=42.
                var requestUrl = SERVICEURI + STUDENT + "/GetUserLanguage?" + string.Format("studentId={0}", Globals.User.Id == 0 ? Globals.User.StudentId : 0);

                var response = await ServiceCall(requestUrl);
                var responseString = response;
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        // A JSON null body sets Language to null instead of keeping "en".
                        Language = JsonConvert.DeserializeObject<string>(responseString);
                    });
                }

            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("GetUserLanguage :" + ex.Message);
            }
            return Language;
        }
    }


}
