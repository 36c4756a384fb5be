/*
 * Wraps the e-forms, online-registration and family-registration endpoints of the web API as async
 * calls that the rest of the app awaits. Each method builds a URL from SERVICEURI plus query
 * values, often read from shared Globals state such as the selected year, user, student or family.
 * It then hands the URL, and for writes a JSON body, to ServiceCall and turns the response text
 * into a model with Json.NET. Exceptions are caught in every method and usually only traced.
 * Callers therefore get an empty new object, an empty list, false, 0 or an empty string instead of
 * an error. The Globals values a method reads must be set before it is called; otherwise the
 * resulting exception is swallowed and the default result comes back.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.Collections.Generic;
using Student360Mobile.Models;
using Student360Mobile.Helpers;
using Plugin.Settings;
using System.Linq;

namespace Student360Mobile.Services
{
    public partial class VelneVoService
    {
        /// <summary>
        /// Loads the linked-contact rows of a new-student registration form for the current family
        /// and prepares each emergency contact for a picker. The relationship list is read from
        /// Globals, so it must be loaded before this is called.
        /// </summary>
        public async Task<List<OnlineRegistrationLinkStudentToContactDTO>> GetNewStudentLinkedContacts(int formId)
        {
            // Starts as an empty list so callers get a non-null value when the response is empty
            // or the call fails before deserialization.
            var data = new List<OnlineRegistrationLinkStudentToContactDTO>();

            try
            {
                // The family id comes from Globals.FamilyIdUHD rather than a parameter, so this
                // call depends on that global already being set.
                string url = SERVICEURI + "Student/GetNewStudentLinkedContacts?formId=" + formId.ToString() + "&familyId=" + Globals.FamilyIdUHD.ToString();

                var responseString = await ServiceCall(url);

                if (!string.IsNullOrEmpty(responseString))
                {
                    // Json.NET yields null for a JSON null body, which is why the next check tests
                    // data for null before iterating.
                    await Task.Run(() => data = JsonConvert.DeserializeObject<List<OnlineRegistrationLinkStudentToContactDTO>>(responseString));
                }

                if (data != null && data.Any())
                {
                    foreach (var s in data)
                    {
                        // Each emergency contact gets both the full picker source and its current
                        // selection, so a bound picker can show the stored value.
                        foreach (var emer in s.OnlineRegistrationLinkedStudentToEmergencyContact)
                        {
                            // Relationship items carry string ids, so the numeric RelationshipId
                            // is compared as text; for example, 3 matches an item whose Id is "3".
                            // If no item matches, FirstOrDefault leaves RelationshipItem null.
                            emer.RelationshipItem = Globals.RelationshipList.Where(o => o.Id == emer.RelationshipId.ToString()).FirstOrDefault();
                            // The same shared list instance is assigned to every contact, not a
                            // copy.
                            emer.RelationshipPicker = Globals.RelationshipList;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("GetNewStudentLinkedContacts-" + ex.Message);
            }
            // Returned even after an exception, so it may be empty or hold whatever was assigned
            // before the failure.
            return data;
        }


        /// <summary>
        /// Posts the edited linked-contact rows back as JSON. It reports true once ServiceCall
        /// completes without throwing; the response text is not inspected.
        /// </summary>
        public async Task<bool> SaveNewStudentLinkedContacts(List<OnlineRegistrationLinkStudentToContactDTO> data)
        {
            try
            {
                var postData = JsonConvert.SerializeObject(data);
                // Needs Globals.ORUserPackets to be non-null; if it is null, the resulting
                // exception is caught and the method returns false.
                string url = SERVICEURI + "Student/SaveNewStudentLinkedContacts?packetId=" + Globals.ORUserPackets.Id.ToString() + "&familyId=" + Globals.FamilyIdUHD.ToString();
                await ServiceCall(url, postData);
                return true;
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("SaveNewStudentLinkedContacts" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Fetches the students attached to one e-form instance for the selected year and school.
        /// </summary>
        public async Task<List<Student>> GetEFormStudentsByInstanceId(int instanceId)
        {
            var students = new List<Student>();
            try
            {
                // A studentId of 0 is sent for every non-student user. Only a student login sends
                // its own id.
                int studentId = 0;
                if(Globals.User.UserType == UserType.Student)
                {
                    studentId = Globals.User.StudentId;
                }
                var schoolId = Globals.SelectedYear.SchoolID;
                // The query string is assembled by hand and later appended to the endpoint path,
                // so it must keep its leading "?".
                var postData = "?yearId=" + Globals.SelectedYear.Id + "&schoolId=" + schoolId + "&instanceId=" + instanceId + "&studentId=" + studentId;
                string urlType = "Student/GetEFormStudentsByInstanceId";
                string url = SERVICEURI + urlType + postData;
                
                var responseString = await ServiceCall(url, null);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => students = JsonConvert.DeserializeObject<List<Student>>(responseString));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("GetEFormStudentsByInstanceId" + ex.Message);
            }
            
            return students;
        }

        /// <summary>
        /// Lists the e-forms visible to a student or, for a parent, to the currently selected
        /// child.
        /// </summary>
        public async Task<List<EFormsListItem>> GetStudentParentEforms()
        {
            var items = new List<EFormsListItem>();
            try
            {
                // School selection works like this: when DistrictLogin.V10 is set, -1 is sent;
                // otherwise the selected school's id is sent, or 0 if no school is selected. For
                // example, V10 false with no selected school sends school_domain=0.
                int schoolId = Globals.DistrictLogin.V10 ? -1 : Globals.SelectedSchool == null ? 0 : Globals.SelectedSchool.SchoolID;
                // Defaults to the user's own student id. The parent branch below replaces it,
                // because a parent's forms are tied to the child chosen in the UI.
                int studentId = Globals.User.StudentId;
                int yearId = Globals.SelectedYear.Id;
                if (Globals.User.UserType == UserType.Parent)
                {
                    // Globals.SelectedStudent must be set for parents; a null here throws, and the
                    // catch returns the empty list.
                    studentId = Globals.SelectedStudent.Id;
                }
                
                var postData = $"?yearId={yearId}&school_domain={schoolId}&studentId={studentId}";
                string url = SERVICEURI + "Student/GetStudentParentEforms" + postData;
                
                var responseString = await ServiceCall(url);

                if(!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => items = JsonConvert.DeserializeObject<List<EFormsListItem>>(responseString));
                }
            }
            catch(Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return items;
        }

        /// <summary>
        /// Staff variant of the e-forms list. Only the selected year is sent; the endpoint
        /// identifies the staff user from the session, not from a query value.
        /// </summary>
        public async Task<List<EFormsListItem>> GetStaffUserEformsByLoginId()
        {
            var items = new List<EFormsListItem>();
            try
            {
                int yearId = Globals.SelectedYear.Id;
                var postData = $"?yearId={yearId}";
                string url = SERVICEURI + "Admin/GetStaffUserEformsByLoginId" + postData;
                
                var responseString = await ServiceCall(url);

                if(!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => items = JsonConvert.DeserializeObject<List<EFormsListItem>>(responseString));
                }
            }
            catch(Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return items;
        }

        /// <summary>
        /// Asks the server how many required and optional e-forms are waiting for the current user,
        /// for display as a headline.
        /// </summary>
        public async Task<EFormsHeadline> CheckForAvailableEForms()
        {
            var headline = new EFormsHeadline();
            try
            {
                // This flag is used in the opposite direction from GetStudentParentEforms. With
                // V10 set, the selected year's school id is sent; without it, 0 is sent.
                int schoolId = Globals.DistrictLogin.V10 ? Globals.SelectedYear.SchoolID : 0 ;
                // required=true and filterMarkedAsSeen=false are fixed values. The student id is
                // always the logged-in user's own, even for parents.
                var postData = $"?yearId={Globals.SelectedYear.Id}&school_domain={schoolId}&required=true&filterMarkedAsSeen=false&studentId={Globals.User.StudentId}";
                string url = SERVICEURI + "Student/CheckForAvailableEForms" + postData;
                
                var responseString = await ServiceCall(url);

                if(!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => headline = JsonConvert.DeserializeObject<EFormsHeadline>(responseString));
                }
            }
            catch(Exception ex)
            {
                // On failure, the counters and instance id are reset to zeros and an empty string.
                // This gives the caller a definite "nothing available" headline rather than
                // partial data.
                Utilities.DebugTrace(ex.Message);
                headline.EFormsAvailable = 0;
                headline.OptionalEFormAvailable = 0;
                headline.InstanceId = string.Empty;
            }

            return headline;
        }

        /// <summary>
        /// Staff counterpart of CheckForAvailableEForms, scoped only by the selected year. It has
        /// the same reset-on-failure behaviour.
        /// </summary>
        public async Task<EFormsHeadline> CheckForAvailableStaffEForms()
        {
            var headline = new EFormsHeadline();
            try
            {
                int yearId = Globals.SelectedYear.Id;
                var postData = $"?yearId={yearId}";
                string url = SERVICEURI + "Admin/CheckForAvailableStaffEForms" + postData;
                
                var responseString = await ServiceCall(url);

                if(!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => headline = JsonConvert.DeserializeObject<EFormsHeadline>(responseString));
                }
            }
            catch(Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
                headline.EFormsAvailable = 0;
                headline.OptionalEFormAvailable = 0;
                headline.InstanceId = string.Empty;
            }

            return headline;
        }

        /// <summary>
        /// Tells the server that events of the given type have been seen by the current member. It
        /// returns true if the call did not throw and false on any exception.
        /// </summary>
        public async Task<bool> MarkEventsAsSeen(string eventType, string optionalInstanceIds = "", string studentDocumentIds = "")
        {
            try
            {
                // With no selected student this sends studentId=0 instead of throwing, unlike the
                // other Globals reads here.
                int studentId = Globals.SelectedStudent?.Id ?? 0;
                int memId = Globals.User.MemberId;
                int yearId = Globals.SelectedYear.Id;
                // Both id lists are inserted as given, without URL encoding. Their empty defaults
                // produce "optionalInstanceIds=&studentDocumentIds=".
                var url = SERVICEURI + $"{STUDENT}/MarkEventsAsSeen?" +
                    $"studentId={studentId}&memId={memId}&eventType={eventType}&yearId={yearId}&" +
                    $"optionalInstanceIds={optionalInstanceIds}&studentDocumentIds={studentDocumentIds}";

                await ServiceCall(url);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Flags a single e-form instance as viewed. It returns false only when ServiceCall throws.
        /// </summary>
        public async Task<bool> MarkInstanceAsViewed(int instanceId)
        {
            try
            {
                var url = SERVICEURI + "Student/MarkInstanceAsViewed?" + $"instanceId={instanceId.ToString()}";
                await ServiceCall(url);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Loads the full definition of one e-form instance. It returns an empty DTO, not null, if
        /// nothing comes back or the call fails.
        /// </summary>
        public async Task<EformInstanceDTO> GetEFormInstance(int instanceId)
        {
            var data = new EformInstanceDTO();
            try
            {
                string url = SERVICEURI + "Student/GetEFormInstance?instanceId=" + instanceId.ToString();
                var responseString = await ServiceCall(url);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => data = JsonConvert.DeserializeObject<EformInstanceDTO>(responseString));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("GetEFormInstance-" + ex.Message);
            }
            return data;
        }

        /// <summary>
        /// Retrieves the list of merge fields available to e-forms. These are typically passed on
        /// to GetMergeFieldValues to be filled in.
        /// </summary>
        public async Task<List<EFormMergeFieldDTO>> GetMergeFields()
        {
            var data = new List<EFormMergeFieldDTO>();
            try
            {
                string url = SERVICEURI + "Student/GetMergeFields";
                var responseString = await ServiceCall(url);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => data = JsonConvert.DeserializeObject<List<EFormMergeFieldDTO>>(responseString));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("GetMergeFields-" + ex.Message);
            }
            return data;
        }

        /// <summary>
        /// Sends a list of merge fields as the JSON body and receives the same kind of list back
        /// with values resolved for the given student, parent, school, year and incident.
        /// </summary>
        public async Task<List<EFormMergeFieldDTO>> GetMergeFieldValues(
            List<EFormMergeFieldDTO> mergeFields, int? studentId, 
            int? parentId, int schoolId, int yearId, int incidentId, string involvementType, bool nonResidentParents)
        {
            var data = new List<EFormMergeFieldDTO>();
            try
            {
                string postData = JsonConvert.SerializeObject(mergeFields);
                // A missing student id is sent as 0, so the query always carries a numeric value
                // rather than an empty parameter. The parent id below is treated the same way.
                if (!studentId.HasValue)
                {
                    studentId = 0;
                }
                if (!parentId.HasValue)
                {
                    parentId = 0;
                }
                // involvementType is placed into the URL without encoding. The nonResidentParents
                // bool is formatted by interpolation as "True" or "False".
                string url = SERVICEURI + $"{STUDENT}/GetMergeFieldValue?studentId={studentId}&" +
                    $"parentId={parentId}&" +
                    $"schoolId={schoolId}&" +
                    $"yearId={yearId}&" +
                    $"incidentId={incidentId}&" +
                    $"involvementType={involvementType}&" +
                    $"nonResidentParents={nonResidentParents}";
                var responseString = await ServiceCall(url, postData);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => data = JsonConvert.DeserializeObject<List<EFormMergeFieldDTO>>(responseString));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("GetMergeFieldValues-" + ex.Message);
            }
            return data;
        }

        /// <summary>
        /// Downloads one attachment record by id and deserializes it into an EFormAttachmentDTO.
        /// </summary>
        public async Task<EFormAttachmentDTO> GetEFormAttachment(int AttachmentId)
        {
            var data = new EFormAttachmentDTO();
            try
            {
                string url = SERVICEURI + $"{STUDENT}/GetEFormAttachment?attachmentId={AttachmentId}";
                var responseString = await ServiceCall(url);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => data = JsonConvert.DeserializeObject<EFormAttachmentDTO>(responseString));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("GetEFormAttachment-" + ex.Message);
            }
            return data;
        }

        /// <summary>
        /// Asks the server for the current status of a form for a given student, responding parent
        /// and primary parent. The result comes back in the same list-item shape used by the
        /// e-forms lists.
        /// </summary>
        public async Task<EFormsListItem> CheckEformsStatus(int formId, int instanceId, int studentId, int parentMemId, int primaryParentMemId)
        {
            var result = new EFormsListItem();

            try
            {
                string url = SERVICEURI + $"{STUDENT}/CheckEformsStatus?formId={formId}&" +
                    $"instanceId={instanceId}&" +
                    $"studentId={studentId}&" +
                    $"parentMemId={parentMemId}&" +
                    $"primaryParentMemId={primaryParentMemId}";
                var responseString = await ServiceCall(url);

                if(!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => result = JsonConvert.DeserializeObject<EFormsListItem>(responseString));
                }
            }
            catch(Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Submits a completed or in-progress e-form as JSON along with a comment. It returns the
        /// server's updated form item, or an empty item if nothing comes back or the call fails.
        /// </summary>
        public async Task<EFormsListItem> SaveEform(EFormsListItem eformDTO, string comment, 
            bool updatePDF = false, string categoryType = "", string templateProcessType = "")
        {
            var data = new EFormsListItem();
            try
            {
                string postData = JsonConvert.SerializeObject(eformDTO);
                // Only the comment is URL-encoded, with null turned into an empty string first.
                // templateProcessType and categoryType are inserted as given, and calledFromMobile
                // is always true.
                string url = SERVICEURI + $"Student/SaveEform?comment={DoUrlEncoding(comment ?? string.Empty)}&" +
                    $"updatePDF={updatePDF}&" +
                    $"templateProcessType={templateProcessType}&" +
                    $"categoryType={categoryType}&" +
                    $"calledFromMobile=true";
                var responseString = await ServiceCall(url, postData);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => data = JsonConvert.DeserializeObject<EFormsListItem>(responseString));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("GetMergeFieldValues-" + ex.Message);
            }
            return data;
        }

        /// <summary>
        /// Looks up the category of the e-form behind an instance id. It returns an empty category
        /// DTO when nothing is found or the call fails.
        /// </summary>
        public async Task<EFormCategoryDTO> GetEformCategoryByInstanceId(int instanceId)
        {
            var result = new EFormCategoryDTO();
            try
            {
                string url = SERVICEURI + "Student/GetEformCategoryByInstanceId?" + $"instanceId={instanceId}";
                var responseString = await ServiceCall(url);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => result = JsonConvert.DeserializeObject<EFormCategoryDTO>(responseString));
                }
            }
            catch(Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Downloads the translation strings for the user's UI language.
        /// </summary>
        public async Task<List<TranslationsDTO>> GetTranslationsForLanguage()
        {
            var data = new List<TranslationsDTO>();
            try
            {
                // Three fixed language codes are mapped to fixed ids: "fr" gives "7", "es" gives
                // "1" and "pt" gives "107". Any other value, including null, falls back to "9".
                string lang = "9";
                if (Globals.UserLanguage == "fr")
                {
                    lang = "7";
                }else if (Globals.UserLanguage == "es")
                {
                    lang = "1";
                }else if (Globals.UserLanguage == "pt")
                {
                    lang = "107";
                }
                string url = SERVICEURI + "Student/GetTranslationsForLanguage?language_ID=" + lang;
                var responseString = await ServiceCall(url);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => data = JsonConvert.DeserializeObject<List<TranslationsDTO>>(responseString));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("GetEFormAttachment-" + ex.Message);
            }
            return data;
        }

        /// <summary>
        /// Posts the form's database-linked field values so the server can write them back to their
        /// source records. It returns false only on an exception.
        /// </summary>
        public async Task<bool> UpdateLinkedDBFields(int formId, List<EFormDatabaseFieldDTO> fields)
        {
            try
            {
                string postData = JsonConvert.SerializeObject(fields);
                string url = SERVICEURI + "Student/UpdateLinkedDBFields?" +
                                    $"formId={formId.ToString()}";
                await ServiceCall(url, postData);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Posts digital-content merge requests and returns the server's response text as is,
        /// without deserializing it. On an exception it returns an empty string.
        /// </summary>
        public async Task<string> GetMergeDigitalContent(List<MergeDigitalContentDTO> fields)
        {
            try
            {
                string postData = JsonConvert.SerializeObject(fields);
                string url = SERVICEURI + "Student/GetMergeDigitalContent";
                var responseString = await ServiceCall(url, postData);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => responseString);
                }
                return responseString;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Deletes attachments by id. Because the method is async void, callers receive no task to
        /// await, and any failure is only traced here.
        /// </summary>
        public async void DeleteEFormAttachments(List<int> attachmentIds)
        {
            try
            {
                string postData = JsonConvert.SerializeObject(attachmentIds);
                string url = SERVICEURI + "Student/DeleteEFormAttachments";
                await ServiceCall(url, postData);
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("DeleteEFormAttachments-" + ex.Message);
            }
        }

        /// <summary>
        /// Uploads attachments as one JSON array. It returns the server's version of the list,
        /// which may carry values assigned on save; the list is empty if nothing comes back or the
        /// call fails.
        /// </summary>
        public async Task <List<EFormAttachmentDTO>> SaveEFormAttachments(List<EFormAttachmentDTO> attachments)
        {
            var returnValue = new List<EFormAttachmentDTO>();
            try
            {
                string postData = JsonConvert.SerializeObject(attachments);
                string url = SERVICEURI + "Student/SaveEFormAttachments";
                var responseString = await ServiceCall(url, postData);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => returnValue = JsonConvert.DeserializeObject<List<EFormAttachmentDTO>>(responseString));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("SaveEFormAttachments-" + ex.Message);
            }

            return returnValue;
        }

        /// <summary>
        /// Sends a form item to the server and receives it back with its data filled in. It returns
        /// an empty item on failure rather than the input.
        /// </summary>
        public async Task<EFormsListItem> PopulateFormData(EFormsListItem EFormData)
        {
            var returnData = new EFormsListItem();

            try
            {
                string postData = JsonConvert.SerializeObject(EFormData);
                string url = SERVICEURI + "Student/PopulateFormData";
                var responseString = await ServiceCall(url, postData);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => returnData = JsonConvert.DeserializeObject<EFormsListItem>(responseString));
                }

                return returnData;
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("PopulateFormData-" + ex.Message);
                return returnData;
            }
        }

        /// <summary>
        /// Posts survey answers to the Admin endpoint. Like DeleteEFormAttachments, it is async
        /// void, so completion and errors are not visible to the caller.
        /// </summary>
        public async void SaveEFormSurveyAnswers(List<EFormsSurveyAnswerDTO> surveyAnswers)
        {
            try
            {
                string postData = JsonConvert.SerializeObject(surveyAnswers);
                string url = SERVICEURI + "Admin/SaveEFormSurveyAnswers";
                await ServiceCall(url, postData);
            }
            catch(Exception ex)
            {
                Utilities.DebugTrace("SaveEFormSurveyAnswers-" + ex.Message);
            }
        }

        /// <summary>
        /// Saves a student digital-content record for a school and returns the integer the server
        /// replies with. It returns 0 when the response is empty or any step throws.
        /// </summary>
        public async Task<int> SaveStudentDigitalContent(StudentDigitalContentDTO sdc, int schoolId)
        {
            var result = 0;
            try
            {
                string postData = JsonConvert.SerializeObject(sdc);
                string url = SERVICEURI + $"{STUDENT}/SaveStudentDigitalContent" + $"?schoolId={schoolId}";
                var responseString = await ServiceCall(url, postData);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => result = JsonConvert.DeserializeObject<int>(responseString));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("SaveStudentDigitalContent-" + ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Posts a portfolio and passes back ServiceCall's raw response text. It returns an empty
        /// string if serialization or the call throws.
        /// </summary>
        public async Task<string> SaveStudentPortfolio(Portfolio data)
        {
            try
            {
                string postData = JsonConvert.SerializeObject(data);
                string url = SERVICEURI + "Student/SaveStudentPortfolio";
                return await ServiceCall(url, postData);
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("SaveStudentPortfolio-" + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Starts a parent self-registration for an email address. The server's JSON string reply
        /// is deserialized and returned, with an empty string on failure.
        /// </summary>
        public async Task<string> RegisterParent(string emailAddress, int languageId)
        {
            var returnData = "";
            try
            {
                // The list is indexed at 0, 1 and 2 below, so it must hold at least three entries.
                // If it holds fewer, the exception is caught and an empty string is returned.
                var clientInformation = await GetClientInformation();
                // The server reads these values by position, so their order is part of the
                // contract: email, language id, login URL, then the three client-information
                // entries.
                var postValues = new List<string>
                {
                    emailAddress,
                    languageId.ToString(),
                    SERVICEURI.Replace("AppApi/VelneVo/", "") + "/login",
                    clientInformation[0],
                    clientInformation[1],
                    clientInformation[2]
                };
                string postData = JsonConvert.SerializeObject(postValues);
                string url = SERVICEURI + "Student/RegisterParent";
                // ServiceCall receives false as its third argument here and in the other
                // registration calls below, unlike the e-form calls above.
                var responseString = await ServiceCall(url, postData, false);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => returnData = JsonConvert.DeserializeObject<string>(responseString));
                }

                return returnData;
            }
            catch(Exception ex)
            {
                Utilities.DebugTrace("RegisterParent-" + ex.Message);
                return returnData;
            }
        }

        /// <summary>
        /// Sends or resends the registration email. It posts the same first three positional values
        /// as RegisterParent and returns the server's bool reply, or false on failure.
        /// </summary>
        public async Task<bool> SendRegisterParentEmail(string emailAddress, int languageId)
        {
            var returnData = false;
            try
            {
                var postValues = new List<string>
                {
                    emailAddress,
                    languageId.ToString(),
                    SERVICEURI.Replace("AppApi/VelneVo/","") + "/login"
                };
                string postData = JsonConvert.SerializeObject(postValues);
                string url = SERVICEURI + "Student/SendRegisterParentEmail";
                var responseString = await ServiceCall(url, postData, false);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => returnData = JsonConvert.DeserializeObject<bool>(responseString));
                }

                return returnData;
            }
            catch(Exception ex)
            {
                Utilities.DebugTrace("SendRegisterParentEmail-" + ex.Message);
                return returnData;
            }
        }

        /// <summary>
        /// Fetches the pending registration for an email and verification code. When a record is
        /// found, it also loads lookup lists and preselects their default entries for the
        /// registration form.
        /// </summary>
        public async Task<FamilyRegistrationDTO> GetRegisterParentInfo(string Email, string VerificationCode)
        {
            var returnData = new FamilyRegistrationDTO();
            try
            {
                // The email is URL-encoded, while the verification code is appended as is.
                string url = SERVICEURI + "Student/GetRegisterParentInfo?parentEmail=" + DoUrlEncoding(Email) + "&verificationCode=" + VerificationCode;
                var responseString = await ServiceCall(url, null, false);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => returnData = JsonConvert.DeserializeObject<FamilyRegistrationDTO>(responseString));
                }

                // Lookups are loaded only for a real record; an Id of 0 or less, or a null result,
                // skips them.
                if (returnData != null && returnData.Id > 0)
                {
                    returnData.MaritalStatusList = await GetMaritalStatusLookup(false);
                    // The default marital status is preselected only when that id exists in the
                    // loaded list. Otherwise MaritalStatusItem is left unset.
                    if (returnData.MaritalStatusList.Where(p => p.Id == Globals.DefaultMaritalStatus).Any())
                    {
                        returnData.MaritalStatusItem = returnData.MaritalStatusList.Where(p => p.Id == Globals.DefaultMaritalStatus).FirstOrDefault();
                    }

                    // Relationship lookups depend on Globals.FamilyRegistration. Without it,
                    // RelationshipList and RelationshipItem stay unset.
                    if (Globals.FamilyRegistration != null)
                    {
                        returnData.RelationshipList = await GetRelationshipLookup(Globals.FamilyRegistration.AyIdentifier, false);
                        // Relationship ids are composite: the registration's AyIdentifier, an
                        // underscore, then the default relationship setting. For example,
                        // AyIdentifier "A" and a default of "5" match the id "A_5".
                        if (returnData.RelationshipList.Where(p => p.Id == Globals.FamilyRegistration.AyIdentifier + "_" + Settings.DefaultManualLookupRelationship).Any())
                        {
                            returnData.RelationshipItem = returnData.RelationshipList.Where(p => p.Id == Globals.FamilyRegistration.AyIdentifier + "_" + Settings.DefaultManualLookupRelationship).FirstOrDefault();
                        }
                    }
                }

                return returnData;
            }
            catch(Exception ex)
            {
                Utilities.DebugTrace("GetRegisterParentInfo-" + ex.Message);
                return returnData;
            }
        }

        /// <summary>
        /// Asks the server whether the registration data matches an existing parent. It returns
        /// false on an empty response or any failure, so false does not by itself prove the parent
        /// is new.
        /// </summary>
        public async Task<bool> ParentAlreadyExist(FamilyRegistrationDTO data)
        {
            var returnData = false;
            try
            {
                string postData = JsonConvert.SerializeObject(data);
                string url = SERVICEURI + "Student/ParentAlreadyExist";
                var responseString = await ServiceCall(url, postData, false);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => returnData = JsonConvert.DeserializeObject<bool>(responseString));
                }

                return returnData;
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("ParentAlreadyExist-" + ex.Message);
                return returnData;
            }
        }

        /// <summary>
        /// Loads the address settings used by the family registration form. It returns an empty
        /// settings object if nothing comes back or the call fails.
        /// </summary>
        public async Task<AddressSettingsDTO> GetFamilyRegistrationAddressSettings()
        {
            var returnData = new AddressSettingsDTO();

            try
            {
                string url = SERVICEURI + "Student/GetFamilyRegistrationAddressSettings";
                var responseString = await ServiceCall(url, null, false);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => returnData = JsonConvert.DeserializeObject<AddressSettingsDTO>(responseString));
                }

                return returnData;
            }
            catch(Exception ex)
            {
                Utilities.DebugTrace("GetFamilyRegistrationAddressSettings-" + ex.Message);
                return returnData;
            }
        }
    }
}
