/*
 * Online-registration calls of the service: loading a family's student records and non-resident
 * parents, and posting student, family-registration, duplicate-check and parent data back to the
 * server. Each method builds a URI from SERVICEURI and shared Globals state (FamilyIdUHD,
 * ORUserPackets, User, DistrictLogin), sends it through ServiceCall, and deserializes the JSON
 * reply off the calling thread. The two loaders then attach lookup lists to every record and
 * preselect the lookup entry that matches each stored value, so the screens can bind pickers
 * directly. Globals must be populated before any call. Every method catches and logs exceptions
 * and returns a default instead of throwing.
 */
using Newtonsoft.Json;
using Student360Mobile.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Student360Mobile.Services
{
    public partial class VelneVoService
    {
        #region OnlineRegistration

        /// <summary>
        /// Loads the students for one registration screen and prepares each one for editing. Any
        /// exception is caught and logged, and the DTO is returned in whatever state it had
        /// reached, so a caller can receive a partly enriched object or the empty one created
        /// below.
        /// </summary>
        public async Task<OnlineRegistrationStudentDTO> GetOnlineRegistrationStudent(int onlineRegistrationLinkScreenId)
        {
            string responseString;
            OnlineRegistrationStudentDTO ORStudentDTO = new OnlineRegistrationStudentDTO();
            try
            {
                // Maps the UI language to the server's language id; any language not listed falls
                // back to "1".
                string languageId = "1";    //1 is for English
                if (Globals.UserLanguage == "fr")
                {
                    languageId = "2";    //2 is for French
                }
                else if (Globals.UserLanguage == "es")
                {
                    languageId= "3";    //3 is for Spanish
                }
                else if (Globals.UserLanguage == "pt")
                {
                    languageId = "4";    //4 is for Portuguese
                }

                string parentType = "";  //FR4242 - Read Parent Type Parameter.
                // Takes the parent type from the first registration family whose FamilyId equals
                // FamilyIdUHD; with no match it stays empty and is sent as an empty parameter.
                if (Globals.onlineRegistrationFamilies.Where(o => o.FamilyId == Globals.FamilyIdUHD).Any())
                {
                    parentType = Globals.onlineRegistrationFamilies.Where(o => o.FamilyId == Globals.FamilyIdUHD).Select(o => o.ParentType).FirstOrDefault();
                }

                // V10 districts identify the current user by MemberId, all others by User.Id.
                string memberId = Globals.User.MemberId.ToString();
                if (!Globals.DistrictLogin.V10)
                {
                    memberId = Globals.User.Id.ToString();
                }

                // The year id and year description come from Globals.ORUserPackets, so that object
                // must be set before this call.
                string uri = SERVICEURI + "Student/GetOnlineRegistrationStudent?familyId=" + Globals.FamilyIdUHD.ToString() + String.Format("&yearId={0}", Globals.ORUserPackets.YearId) + String.Format("&onlineRegistrationLinkScreenId={0}", onlineRegistrationLinkScreenId) + "&currentUserMemberId=" + memberId + "&languageId=" + languageId + "&ayIdentifier=" + Globals.ORUserPackets.YearDescription + "&parentType=" + parentType;
                responseString = await ServiceCall(uri);

                if (!string.IsNullOrEmpty(responseString))
                {
                    // The deserialized object is assigned to the captured local, which holds the
                    // result once the await completes.
                    await Task.Run(() =>
                    {
                        ORStudentDTO = JsonConvert.DeserializeObject<OnlineRegistrationStudentDTO>(responseString);
                    });
                }


                // The lookups are awaited one after another. RaceList is stored on the DTO itself
                // because it is read again inside the student loop to build each student's race
                // checklist.
                var GenderTypeLookUpList = await GetGenderTypeLookup();
                var EthnicityLookUpList = await GetEthnicityTypeLookup();
                var LivesWithLookUpList = await GetLivesWithLookup();
                ORStudentDTO.RaceList = await GetRaceTypeLookup();
                var SuffixList = await GetSuffixLookup("");
                var RelationshipList = await GetRelationshipLookup("");
                var GradeLevelList = await GetORGradeLevelLookup(Globals.ORUserPackets.QRFamily, Globals.ORUserPackets.YearId, "");

                // The address lookups stay empty lists outside V10 districts; only the V10 branch
                // below touches addresses.
                List <LookUpData> DirectionList = new List<LookUpData>();
                List<LookUpData> StreetList = new List<LookUpData>();
                List<LookUpData> StateList = new List<LookUpData>();
                List<LookUpData> CountyList = new List<LookUpData>();
                if (Globals.DistrictLogin.V10)
                {
                    DirectionList = await GetStreetDirectionLookup(true, "");
                    StreetList = await GetStreetTypeLookup(true, "");
                    StateList = await GetStateLookup("");
                    CountyList = await GetCountyLookup(false, "");
                }


                // The same lookup list instances are assigned to every student, so all students
                // share them.
                foreach (var ORStudent in ORStudentDTO.OnlineRegistrationStudentDetail)
                {
                    ORStudent.AddNewMode = false;

                    ORStudent.P1Name = ORStudentDTO.Parent1Name;
                    ORStudent.P2Name = ORStudentDTO.Parent2Name;

                    // For example "Ana" and "Ruiz" with no middle name give "Ana Ruiz", and with
                    // middle name "Lee" give "Ana Lee Ruiz". When first and last names are empty
                    // the result is a single space, which trims to empty and triggers the fallback
                    // to the New fields.
                    ORStudent.FullDisplayName = ORStudent.FirstName + " " + ((ORStudent.MiddleName == null || String.IsNullOrEmpty(ORStudent.MiddleName)) ? "" : ORStudent.MiddleName + " ") + ORStudent.LastName;

                    if (String.IsNullOrEmpty(ORStudent.FullDisplayName.Trim()))
                    {
                        ORStudent.FullDisplayName = ORStudent.FirstNameNew + " " + ((ORStudent.MiddleNameNew == null || String.IsNullOrEmpty(ORStudent.MiddleNameNew)) ? "" : ORStudent.MiddleNameNew + " ") + ORStudent.LastNameNew;
                    }

                    ORStudent.GenderTypeList = GenderTypeLookUpList;
                    ORStudent.LivesWithList = LivesWithLookUpList;
                    ORStudent.EthnicityList = EthnicityLookUpList;
                    ORStudent.RelationshipList = RelationshipList;
                    ORStudent.SuffixList = SuffixList;
                    ORStudent.GradeLevelList = GradeLevelList;

                    // FirstOrDefault leaves the selected item null when the stored value has no
                    // matching lookup Id.
                    ORStudent.GenderTypeItem = GenderTypeLookUpList.Where(o => o.Id == ORStudent.GenderNew).FirstOrDefault();
                    ORStudent.LivesWithItem = LivesWithLookUpList.Where(o => o.Id == ORStudent.LivesWithNew).FirstOrDefault();
                    ORStudent.EthnicityItem = EthnicityLookUpList.Where(o => o.Id == ORStudent.EthnicityNew).FirstOrDefault();
                    // Integer values are compared through ToString with string Ids, so a
                    // relationship of 3 matches only the entry whose Id is "3".
                    ORStudent.RelationshipParent1Item = RelationshipList.Where(o => o.Id == ORStudent.Parent1RelationshipNew.ToString()).FirstOrDefault();
                    if (!Globals.DistrictLogin.V10)
                    {
                        // In non-V10 districts, a zero Parent2 relationship is replaced by the DTO
                        // default when that default is positive. This happens before the Parent2
                        // item is looked up, so the default appears as selected.
                        if (ORStudent.Parent2RelationshipNew == 0 && ORStudentDTO.Parent2DefaultRelationship > 0)
                        {
                            ORStudent.Parent2RelationshipNew = ORStudentDTO.Parent2DefaultRelationship;
                        }
                    }

                    ORStudent.RelationshipParent2Item = RelationshipList.Where(o => o.Id == ORStudent.Parent2RelationshipNew.ToString()).FirstOrDefault();
                    ORStudent.SuffixItem = SuffixList.Where(o => o.Id == ORStudent.StudentSuffixNew.ToString()).FirstOrDefault();
                    ORStudent.GradeLevelItem = GradeLevelList.Where(o => o.Id == ORStudent.GradeLevelNew.ToString()).FirstOrDefault();

                    // Each student gets a new list holding one unchecked entry per race. Ticking
                    // one student's race therefore does not affect another student.
                    ORStudent.StudentRace = new List<OnlineRegistrationStudentRace>();
                    foreach (var check in ORStudentDTO.RaceList)
                    {
                        ORStudent.StudentRace.Add(new OnlineRegistrationStudentRace
                        {
                            Id = check.Id,
                            Code = check.Code,
                            RaceBGColor = IxroliaColors.EntryBoxBGColor,
                            RaceName = check.CodeDescription,
                            RaceValue = false,
                            RaceValueNew = false
                        });
                    }

                    // Non-V10 districts match the selected races against the race Id; the V10
                    // branch below matches them against the race Code instead.
                    if (!Globals.DistrictLogin.V10)
                    {
                        foreach (var RaceSelected in ORStudent.RaceNew)
                        {
                            if (!string.IsNullOrEmpty(RaceSelected))
                            {
                                if (ORStudent.StudentRace.Where(o => o.Id == RaceSelected).Any())
                                {
                                    // Only the first race entry with the matching Id is ticked.
                                    ORStudent.StudentRace.Where(o => o.Id == RaceSelected).FirstOrDefault().RaceValueNew = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Addresses are numbered 0, 1, 2 … in list order, and the step after this
                        // loop relies on those numbers.
                        int seq = 0;
                        foreach (var add in ORStudent.OnlineRegistrationStudentAddress)
                        {
                            add.StreetList = StreetList;
                            add.DirectionList = DirectionList;
                            add.CountyList = CountyList;
                            add.StateList = StateList;

                            // Street type, direction and county are matched by Code, and state is
                            // matched by Id.
                            add.StreetListItem = StreetList.Where(o => o.Code == add.StreetTypeNew).FirstOrDefault();
                            add.DirectionListItem = DirectionList.Where(o => o.Code == add.DirectionNew).FirstOrDefault();
                            add.CountyListItem = CountyList.Where(o => o.Code == add.CountryNew).FirstOrDefault();
                            add.StateListItem = StateList.Where(o => o.Id == add.StateNew).FirstOrDefault();
                            add.Sequence = seq;
                            add.HideThisObject = false;
                            seq = seq + 1;
                        }

                        // Copies the same-as-primary flag from the second address (Sequence 1) to
                        // the first (Sequence 0) and hides the second when the flag is set. With
                        // fewer than two addresses a null lookup throws, and the empty catch skips
                        // this step for that student.
                        try 
                        {
                            ORStudent.OnlineRegistrationStudentAddress.Where(o => o.Sequence == 0).FirstOrDefault().SameAsPrimaryResidence = ORStudent.OnlineRegistrationStudentAddress.Where(o => o.Sequence == 1).FirstOrDefault().SameAsPrimaryResidence;
                            if (ORStudent.OnlineRegistrationStudentAddress.Where(o => o.Sequence == 0).FirstOrDefault().SameAsPrimaryResidence)
                            {
                                ORStudent.OnlineRegistrationStudentAddress.Where(o => o.Sequence == 1).FirstOrDefault().HideThisObject = true;
                            }
                        }
                        catch(Exception){}

                        // In V10 districts, only the first race entry whose Code equals a selected
                        // value is ticked.
                        foreach (var RaceSelected in ORStudent.RaceNew)
                        {
                            if (!string.IsNullOrEmpty(RaceSelected))
                            {
                                if (ORStudent.StudentRace.Where(o => o.Code == RaceSelected).Any())
                                {
                                    ORStudent.StudentRace.Where(o => o.Code == RaceSelected).FirstOrDefault().RaceValueNew = true;
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // Only the exception message is logged, and the partly built DTO is still
                // returned.
                Utilities.DebugTrace("GetOnlineRegistrationStudent: " + e.Message);
            }
            return ORStudentDTO;
        }

        /// <summary>
        /// Posts the whole student DTO as JSON for the current User.Id and returns the server's
        /// list of strings. The list is empty when the reply is empty or the call fails.
        /// </summary>
        public async Task<List<string>> SaveOnlineRegistrationStudentData(OnlineRegistrationStudentDTO data)
        {
            string responseString;
            var success = new List<string>();
            try
            {
                string httpcontent = JsonConvert.SerializeObject(data);//To Json

                string uri = SERVICEURI + "Student/SaveOnlineRegistrationStudentData?userId=" + Globals.User.Id.ToString();
                responseString = await ServiceCall(uri, httpcontent);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        success = JsonConvert.DeserializeObject<List<string>>(responseString);
                    });
                }
            }
            catch (Exception e)
            {
                Utilities.DebugTrace("SaveOnlineRegistrationStudentData: " + e.Message);
            }
            return success;
        }

        /// <summary>
        /// Posts the family-registration students for one academic year and returns the server's
        /// string list, or an empty list on an empty reply or an error.
        /// </summary>
        public async Task<List<string>> SaveFamilyRegistrationStudent(List<FamilyRegistrationStudentDTO> data, string ayIdentifier = "")
        {
            string responseString;
            var success = new List<string>();
            try
            {
                // An empty ayIdentifier defaults to the current packet's YearDescription; a
                // non-empty value from the caller is used as given.
                if (ayIdentifier == "")
                {
                    ayIdentifier = Globals.ORUserPackets.YearDescription;
                }
                string httpcontent = JsonConvert.SerializeObject(data);//To Json

                string uri = SERVICEURI + "Student/SaveFamilyRegistrationStudent?ayIdentifier=" + ayIdentifier;
                responseString = await ServiceCall(uri, httpcontent, false);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        success = JsonConvert.DeserializeObject<List<string>>(responseString);
                    });
                }
            }
            catch (Exception e)
            {
                Utilities.DebugTrace("SaveFamilyRegistrationStudent: " + e.Message);
            }
            return success;
        }
        /// <summary>
        /// Posts the students to the server's existence check and returns its string list. An empty
        /// list results both from an empty server answer and from a failed call, so callers cannot
        /// tell the two apart.
        /// </summary>
        public async Task<List<string>> StudentAlreadyExist(List<FamilyRegistrationStudentDTO> data)
        {
            string responseString;
            var success = new List<string>();
            try
            {
                string httpcontent = JsonConvert.SerializeObject(data);//To Json

                string uri = SERVICEURI + "Student/StudentAlreadyExist";
                responseString = await ServiceCall(uri, httpcontent, false);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        success = JsonConvert.DeserializeObject<List<string>>(responseString);
                    });
                }
            }
            catch (Exception e)
            {
                Utilities.DebugTrace("StudentAlreadyExist: " + e.Message);
            }
            return success;
        }

        /// <summary>
        /// Loads the non-resident parent records for one screen. It builds display names and
        /// relationship pickers for each record, and on an exception returns the DTO as far as it
        /// got.
        /// </summary>
        public async Task<OnlineRegistrationNonResidentParentsDTO> GetOnlineRegistrationNonResidentParents(int onlineRegistrationLinkScreenId)
        {
            string responseString;
            OnlineRegistrationNonResidentParentsDTO ORNonResDTO = new OnlineRegistrationNonResidentParentsDTO();
            try
            {
                // Parent type is resolved the same way as in GetOnlineRegistrationStudent.
                string parentType = "";  //FR4242 - Read Parent Type Parameter.
                if (Globals.onlineRegistrationFamilies.Where(o => o.FamilyId == Globals.FamilyIdUHD).Any())
                {
                    parentType = Globals.onlineRegistrationFamilies.Where(o => o.FamilyId == Globals.FamilyIdUHD).Select(o => o.ParentType).FirstOrDefault();
                }

                // This request identifies the user by User.Id in all districts and sends no
                // language.
                string uri = SERVICEURI + "Student/GetOnlineRegistrationNonResidentParents?familyId=" + Globals.FamilyIdUHD.ToString() + String.Format("&yearId={0}", Globals.ORUserPackets.YearId) + String.Format("&onlineRegistrationLinkScreenId={0}", onlineRegistrationLinkScreenId) + "&userId=" + Globals.User.Id.ToString() + "&parentType=" + parentType;
                responseString = await ServiceCall(uri);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        ORNonResDTO = JsonConvert.DeserializeObject<OnlineRegistrationNonResidentParentsDTO>(responseString);
                    });
                }
                var RelationshipList = await GetRelationshipLookup("");
                // Iterates over a ToList copy of the detail records.
                foreach (var ORStudent in ORNonResDTO.OnlineRegistrationNonResidentParentDetail.ToList())
                {
                    var list = ORStudent.OnlineRegistrationNonResidentParentList;
                    // Names are built as "Last, First", for example "Ruiz, Ana"; with an empty
                    // last name the result is " Ana". Parent 1 comes from the first list entry and
                    // Parent 2 from the last, so a single-entry list gives both names from the
                    // same parent.
                    ORStudent.Parent1Name = list.FirstOrDefault().LastNameNew + ((string.IsNullOrEmpty(list.FirstOrDefault().LastNameNew)) ? " " : ", ") + ORStudent.OnlineRegistrationNonResidentParentList.FirstOrDefault().FirstNameNew;
                    ORStudent.Parent2Name = list.LastOrDefault().LastNameNew + ((string.IsNullOrEmpty(list.LastOrDefault().LastNameNew)) ? " " : ", ") + ORStudent.OnlineRegistrationNonResidentParentList.LastOrDefault().FirstNameNew;

                    // A name made only of the separator space, such as when both name parts are
                    // empty, is replaced by the placeholder text.
                    if (string.IsNullOrWhiteSpace(ORStudent.Parent1Name))
                    {
                        ORStudent.Parent1Name = "Add Parent 1";
                    }

                    if (string.IsNullOrWhiteSpace(ORStudent.Parent2Name))
                    {
                        ORStudent.Parent2Name = "Add Parent 2";
                    }

                    // The mailing name defaults to Parent1Name after placeholder substitution, so
                    // it can become "Add Parent 1".
                    if (String.IsNullOrEmpty(ORStudent.ProperMailingName))
                    {
                        ORStudent.ProperMailingName = ORStudent.Parent1Name;
                    }

                    foreach (var ORParent in ORStudent.OnlineRegistrationNonResidentParentList)
                    {
                        ORParent.RelationshipList = RelationshipList;
                        // RelationshipNew is compared directly with the string Id here, with no
                        // conversion, and a missing match leaves the item null.
                        ORParent.RelationshipItem = RelationshipList.Where(o => o.Id == ORParent.RelationshipNew).FirstOrDefault();
                    }
                }

            }
            catch (Exception e)
            {
                Utilities.DebugTrace("GetOnlineRegistrationNonResidentParents: " + e.Message);
            }
            return ORNonResDTO;
        }

        /// <summary>
        /// Asks the server to delete the non-resident parent data for one screen on behalf of the
        /// current User.Id. Returns the deserialized boolean, or false on an empty reply or any
        /// error.
        /// </summary>
        public async Task<bool> DeleteOnlineRegistrationNonResidentParent(int onlineRegistrationLinkScreenId)
        {
            string responseString;
            Boolean success = false;
            try
            {
                string uri = SERVICEURI + "Student/DeleteOnlineRegistrationNonResidentParentData?onlineRegistrationLinkScreenId=" + onlineRegistrationLinkScreenId.ToString() + "&userId=" + Globals.User.Id.ToString();
                responseString = await ServiceCall(uri);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        success = JsonConvert.DeserializeObject<bool>(responseString);
                    });
                }
            }
            catch (Exception e)
            {
                Utilities.DebugTrace("DeleteOnlineRegistrationNonResidentParent: " + e.Message);
            }
            return success;
        }

        /// <summary>
        /// Posts the non-resident parents DTO as JSON for the current User.Id. Returns the server's
        /// boolean, or false on an empty reply or any error.
        /// </summary>
        public async Task<bool> SaveOnlineRegistrationNonResidentParent(OnlineRegistrationNonResidentParentsDTO data)
        {
            string responseString;
            Boolean success = false;
            try
            {
                string httpcontent = JsonConvert.SerializeObject(data);//To Json

                string uri = SERVICEURI + "Student/SaveOnlineRegistrationNonResidentParentData?userId=" + Globals.User.Id.ToString();
                responseString = await ServiceCall(uri, httpcontent);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        success = JsonConvert.DeserializeObject<bool>(responseString);
                    });
                }
            }
            catch (Exception e)
            {
                Utilities.DebugTrace("SaveOnlineRegistrationNonResidentParent: " + e.Message);
            }
            return success;
        }
        #endregion
    }
}
