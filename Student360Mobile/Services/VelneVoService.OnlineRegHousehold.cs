/*
 * Loads, saves and deletes the household parents and addresses steps of online registration, and
 * reads grade levels for a year. The parents loader does the most work. It fetches the DTO and
 * loads the relationship, language and marital status lookups. Then it prepares each parent for
 * display: colours, a display name, selected lookup items, and which delete, link and unlink
 * actions are turned off. Requests are built from Globals: the family, the current registration
 * packet, the user and the app language. All requests go through ServiceCall. Every method logs
 * and swallows exceptions, then returns its starting value: a new DTO, false or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Auth;
using Newtonsoft.Json;
using Student360Mobile.Models;
using Acr.UserDialogs;
using Xamarin.Forms;
using System.Net.Http.Headers;
using Plugin.Media;
using Plugin.FilePicker;
using Plugin.SimpleAudioPlayer;

namespace Student360Mobile.Services
{
    public partial class VelneVoService
    {
        public async Task<OnlineRegistrationHouseholdParentsDTO> GetOnlineRegistrationHouseholdParents(int onlineRegistrationLinkScreenId)
        {
            OnlineRegistrationHouseholdParentsDTO OnlineRegistrationUserPackes = new OnlineRegistrationHouseholdParentsDTO();

            try
            {
                // Maps the app language to the server's language id: fr gives 2, es gives 3, pt
                // gives 4. Any other value, English included, gives 1.
                String stringLanguageId = "1";
                if (Globals.UserLanguage == "fr") { stringLanguageId = "2"; } else if (Globals.UserLanguage == "es") { stringLanguageId = "3"; } else if (Globals.UserLanguage == "pt") { stringLanguageId = "4"; }

                // Globals.ORUserPackets and Globals.User must be set; if either is null, the
                // method throws into the catch and returns the empty DTO. The year description is
                // appended without escaping.
                string restOfUri = SERVICEURI + "Student/GetOnlineRegistrationHouseholdParents?familyId=" + Globals.FamilyIdUHD.ToString() +
                    $"&yearId={Globals.ORUserPackets.YearId}" +
                    $"&onlineRegistrationLinkScreenId=" + onlineRegistrationLinkScreenId.ToString() +
                    "&currentUserMemberId=" + Globals.User.MemberId.ToString() + "&languageId=" + stringLanguageId + $"&ayIdentifier={Globals.ORUserPackets.YearDescription}";

                string responseString = await ServiceCall(restOfUri);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        // This uses the default serializer settings rather than jsonSettings, so
                        // null values in the reply do overwrite the DTO's defaults.
                        OnlineRegistrationUserPackes = JsonConvert.DeserializeObject<OnlineRegistrationHouseholdParentsDTO>(responseString);
                    });
                }

                // The lookups load even when the reply was empty. The relationship list comes from
                // Globals.RelationshipList once it has been filled. If the contact list is null,
                // the loop below throws into the catch and the partly filled DTO is returned.
                List<LookUpData> RelationLookUpList = await GetRelationshipLookup("", true);
                List<LookUpData> LanguageLookUpList = await GetLanguageLookup(true);
                List<LookUpData> MaritalStatusLookUpList = await GetMaritalStatusLookup(true);

                // MinPeopleId ends as the lowest PeopleId among the contacts, or 0 when none is
                // negative. For example, ids 15, -1 and -3 give -3.
                OnlineRegistrationUserPackes.MinPeopleId = 0;
                foreach (OnlineRegistrationHouseholdParentContactsDTO ORParent in OnlineRegistrationUserPackes.OnlineRegistrationHouseholdParentContacts)
                {
                    ORParent.NewAddMode = false;

                    // Contacts with a PeopleId of 0 or below are coloured orange. The removal
                    // check runs after this one, so a contact marked for removal shows red
                    // whatever its id.
                    if (ORParent.PeopleId <= 0)
                    {
                        ORParent.BGColor = IxroliaColors.IxroliaOrange;
                    }

                    if (ORParent.PeopleId < OnlineRegistrationUserPackes.MinPeopleId)
                    {
                        OnlineRegistrationUserPackes.MinPeopleId = ORParent.PeopleId;
                    }

                    if (ORParent.RemoveContact)
                    {
                        ORParent.BGColor = IxroliaColors.IxroliaRed;
                    }

                    // The display name is built as first name, then middle name with a trailing
                    // space when present, then last name. When that is blank after trimming, the
                    // New fields are tried. When those are blank too, the name becomes "New
                    // Parent". String concatenation turns null parts into empty text, so the name
                    // is never null.
                    ORParent.FullDisplayName = ORParent.FirstName + " " + ((ORParent.MiddleName == null || string.IsNullOrEmpty(ORParent.MiddleName)) ? "" : (ORParent.MiddleName + " ")) + ORParent.LastName;
                    if (string.IsNullOrEmpty(ORParent.FullDisplayName.Trim()))
                    {
                        ORParent.FullDisplayName = ORParent.FirstNameNew + " " + ((ORParent.MiddleNameNew == null || string.IsNullOrEmpty(ORParent.MiddleNameNew)) ? "" : (ORParent.MiddleNameNew + " ")) + ORParent.LastNameNew;
                    }
                    if (string.IsNullOrEmpty(ORParent.FullDisplayName.Trim()))
                    {
                        ORParent.FullDisplayName = "New Parent";
                    }

                    // The description follows the stored Relationship, while the picker selection
                    // follows RelationshipNew, so the two can differ. No match leaves the value
                    // null.
                    ORParent.RelationshipDescription = RelationLookUpList.FirstOrDefault(o => o.Id == ORParent.Relationship)?.CodeDescription;
                    ORParent.RelationshipList = RelationLookUpList;
                    ORParent.RelationshipItem = RelationLookUpList.Where(o => o.Id == ORParent.RelationshipNew).FirstOrDefault();

                    ORParent.MaritalStatusList = MaritalStatusLookUpList;
                    ORParent.MaritalStatusItem = MaritalStatusLookUpList.Where(o => o.Id == ORParent.MaritalStatusNew).FirstOrDefault();

                    ORParent.LanguageSpokenList = LanguageLookUpList;
                    ORParent.LanguageSpokenItem = LanguageLookUpList.Where(o => o.Id == ORParent.PrimarySpokenLanguageNew).FirstOrDefault();

                    // With V10, the written language picker is a fixed list: English, French and
                    // Spanish, plus a blank entry whose Id is a single space. Otherwise it shares
                    // the spoken language lookup list.
                    if (Globals.DistrictLogin.V10)
                    {
                        List<LookUpData> LLList = new List<LookUpData>()
                        {
                            new LookUpData() { Code = "", CodeDescription = " ", Id = " " },
                            new LookUpData() { Code = "English", CodeDescription = "English", Id = "English" },
                            new LookUpData() { Code = "French", CodeDescription = "French", Id = "French" },
                            new LookUpData() { Code = "Spanish", CodeDescription = "Spanish", Id = "Spanish" }
                        };

                        ORParent.LanguageWrittenList = LLList;
                    }
                    else
                    {
                        ORParent.LanguageWrittenList = LanguageLookUpList;
                    }
                    // The selection is found in whichever written list was just assigned, so under
                    // V10 PrimaryWrittenLanguageNew must hold one of the fixed Ids to be selected.
                    ORParent.LanguageWrittenItem = ORParent.LanguageWrittenList.Where(o => o.Id == ORParent.PrimaryWrittenLanguageNew).FirstOrDefault();

                    // Deleting is enabled only under V10, and only for contacts other than the
                    // current user.
                    ORParent.DeleteContactDisabled = true;
                    if (Globals.DistrictLogin.V10 && Globals.ORUserPackets.CurrentUserMemberId != ORParent.PeopleId)
                    {
                        ORParent.DeleteContactDisabled = false;
                    }

                    // Linking is turned off for the current user under V10. It is also turned off
                    // when every active student in the packet is already linked to this parent and
                    // not marked for removal. For example, three active students and three kept
                    // links turn it off, while three active students and two kept links leave it
                    // on.
                    ORParent.LinkStudentDisabled = false;
                    if (Globals.DistrictLogin.V10 && Globals.ORUserPackets.CurrentUserMemberId == ORParent.PeopleId)
                    {
                        ORParent.LinkStudentDisabled = true;
                    }
                    else if (Globals.ORUserPackets.OnlineRegistrationActiveStudents.Count() == ORParent.OnlineRegistrationHouseholdParentLinkedStudents.Where(o => o.RemoveStudentFromContact == false).Count())
                    {
                        ORParent.LinkStudentDisabled = true;
                    }

                    // Each linked student records its parent's id. Unlinking is turned off for the
                    // students of the parent whose id matches the DTO's CurrentUserMemberId, not
                    // the packet's.
                    foreach (OnlineRegistrationHouseholdParentLinkedStudentsDTO LinkedStudent in ORParent.OnlineRegistrationHouseholdParentLinkedStudents)
                    {
                        LinkedStudent.ParentPeopleId = ORParent.PeopleId;
                        LinkedStudent.DisableUnlink = false;
                        if (ORParent.PeopleId == OnlineRegistrationUserPackes.CurrentUserMemberId)
                        {
                            LinkedStudent.DisableUnlink = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace($"GetOnlineRegistrationHouseholdParents: {ex.Message}");
            }

            return OnlineRegistrationUserPackes;
        }
        /// <summary>
        /// The whole DTO is POSTed, and NewContact goes in the query as an integer. The reply is
        /// read as a JSON boolean. An empty reply, for example from a failed POST, which is never
        /// retried, leaves false.
        /// </summary>
        public async Task<bool> SaveOnlineRegistrationHouseholdParentData(OnlineRegistrationHouseholdParentsDTO data, int NewContact)
        {
            bool success = false;

            try
            {
                String jsonDataObject = JsonConvert.SerializeObject(data);

                string restOfUri = SERVICEURI + "Student/SaveOnlineRegistrationHouseholdParentData?userId=" + Globals.User.Id.ToString() + "&newContact=" + NewContact.ToString();
                string responseString = await ServiceCall(restOfUri, jsonDataObject, true, false, 0);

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
                Utilities.DebugTrace($"SaveOnlineRegistrationHouseholdParentData: {ex.Message}");
            }
            return success;
        }
        /// <summary>
        /// This is sent as a GET, so ServiceCall retries it on failure. The result is true only
        /// when the server replies with the JSON value true.
        /// </summary>
        public async Task<bool> DeleteOnlineRegistrationHouseholdParentData(int onlineRegistrationLinkScreenId)
        {
            bool success = false;

            try
            {
                string restOfUri = SERVICEURI + "Student/DeleteOnlineRegistrationHouseholdParentData?onlineRegistrationLinkScreenId=" + onlineRegistrationLinkScreenId.ToString() +
                    "&userId=" + Globals.User.Id.ToString() +
                    "&currentUserMemberId=" + Globals.User.MemberId.ToString();

                string responseString = await ServiceCall(restOfUri);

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
                Utilities.DebugTrace($"DeleteOnlineRegistrationHouseholdParentData: {ex.Message}");
            }

            return success;
        }

        /// <summary>
        /// Builds the same query as the parents loader, but does no per-item preparation of the
        /// addresses.
        /// </summary>
        public async Task<OnlineRegistrationHouseholdAddressesDTO> GetOnlineRegistrationHouseholdAddresses(int onlineRegistrationLinkScreenId)
        {
            OnlineRegistrationHouseholdAddressesDTO OnlineRegistrationHouseholdAddresses = new OnlineRegistrationHouseholdAddressesDTO();

            try
            {
                String stringLanguageId = "1";
                if (Globals.UserLanguage == "fr") { stringLanguageId = "2"; } else if (Globals.UserLanguage == "es") { stringLanguageId = "3"; } else if (Globals.UserLanguage == "pt") { stringLanguageId = "4"; }

                string restOfUri = SERVICEURI + "Student/GetOnlineRegistrationHouseholdAddresses?familyId=" + Globals.FamilyIdUHD.ToString() +
                    $"&yearId={Globals.ORUserPackets.YearId}" +
                    $"&onlineRegistrationLinkScreenId=" + onlineRegistrationLinkScreenId.ToString() +
                    "&currentUserMemberId=" + Globals.User.MemberId.ToString() + "&languageId=" + stringLanguageId + $"&ayIdentifier={Globals.ORUserPackets.YearDescription}";

                string responseString = await ServiceCall(restOfUri);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        OnlineRegistrationHouseholdAddresses = JsonConvert.DeserializeObject<OnlineRegistrationHouseholdAddressesDTO>(responseString);
                    });
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace($"GetOnlineRegistrationHouseholdAddresses: {ex.Message}");
            }
            return OnlineRegistrationHouseholdAddresses;
        }
        public async Task<bool> DeleteOnlineRegistrationHouseholdAddressData(int onlineRegistrationLinkScreenId)
        {
            bool success = false;

            try
            {
                string restOfUri = SERVICEURI + "Student/DeleteOnlineRegistrationHouseholdAddressData?onlineRegistrationLinkScreenId=" + onlineRegistrationLinkScreenId.ToString() +
                    "&userId=" + Globals.User.Id.ToString() +
                    "&currentUserMemberId=" + Globals.User.MemberId.ToString();

                string responseString = await ServiceCall(restOfUri);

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
                Utilities.DebugTrace($"DeleteOnlineRegistrationHouseholdAddressData: {ex.Message}");
            }
            return success;
        }
        /// <summary>
        /// Unlike the other savers, this reads the reply with bool.TryParse. That accepts true or
        /// false in any letter case and gives false for anything else, including an empty reply.
        /// The sync flag is always sent as true.
        /// </summary>
        public async Task<bool> SaveOnlineRegistrationHouseholdAddresses(OnlineRegistrationHouseholdAddressesDTO data)
        {
            bool success = false;

            try
            {
                string jsonDataObject = JsonConvert.SerializeObject(data);
                string restOfUri = SERVICEURI + "Student/SaveOnlineRegistrationHouseholdAddressData?userId=" + Globals.User.Id.ToString() + "&sync=true";
                string responseString = await ServiceCall(restOfUri, jsonDataObject, true, false, 0);

                bool.TryParse(responseString, out success);
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace($"SaveOnlineRegistrationHouseholdAddresses: {ex.Message}");
            }
            return success;
        }

        /// <summary>
        /// This is a GET that is retried on failure. It returns true only when the server replies
        /// with the JSON value true.
        /// </summary>
        public async Task<bool> DeleteOnlineRegistrationStudentData(int onlineRegistrationLinkScreenId)
        {
            bool success = false;

            try
            {
                string restOfUri = SERVICEURI + "Student/DeleteOnlineRegistrationStudentData?onlineRegistrationLinkScreenId=" + onlineRegistrationLinkScreenId.ToString() +
                    "&userId=" + Globals.User.Id.ToString() +
                    "&currentUserMemberId=" + Globals.User.MemberId.ToString();

                string responseString = await ServiceCall(restOfUri);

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
                Utilities.DebugTrace($"DeleteOnlineRegistrationStudentData: {ex.Message}");
            }

            return success;
        }

        /// <summary>
        /// yeaId defaults to -1, which is sent as yearId=-1. The reply is a JSON string, so parsing
        /// removes its quotes and escapes. A JSON null reply gives null, not the empty string.
        /// </summary>
        public async Task<String> GetORYearGradeLevels(int yeaId = -1)
        {
            String result = "";
            try
            {

                string restOfUri = SERVICEURI + STUDENT + $"/GetORYearGradeLevels?yearId={yeaId}";
                string responseString = await ServiceCall(restOfUri);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        result = JsonConvert.DeserializeObject<String>(responseString);
                    });
                }

            }
            catch (Exception ex)
            {
                Utilities.DebugTrace($"GetORYearGradeLevels: {ex.Message}");
            }
            return result;
        }

    }

}
