/*
 * Checks the answers on the form step currently shown, choosing the checks from currentPage's
 * GroupName, Name and Order. It reads the shared application object and page-level state such as
 * frmaProgram, incomeSelectedList, currentChild, currentAdult and the lookup lists. Problems found
 * for a page are gathered into one string and shown in a single DisplayAlert, after which the
 * method returns false. A page with no problems falls through to true. The Introduction,
 * Assistance Programs and Foster Care tests are separate ifs evaluated first, and the remaining
 * sections form one else-if chain in which at most one branch runs.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Student360Mobile.Enumerations;
using static Student360Mobile.Globals;
using Student360Mobile.Models;
using Student360Mobile.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    public partial class FRMACustomForm : ContentPage
    {
        /// <summary>
        /// Each alert is awaited before returning, so false reaches the caller only after the user
        /// dismisses the message.
        /// </summary>
        async Task<bool> IsValidEntries()
        {
            #region Introduction

            if (currentPage.GroupName == "Introduction" && currentPage.Name == "Signature")
            {
                // IsNullOrEmpty treats an empty typed name the same as a missing one, so any
                // non-empty name passes.
                if (string.IsNullOrEmpty(application.SignedByName))
                {
                    await DisplayAlert("Error", "Required Fields - \n\nElectronic Signature", "OK");
                    return false;
                }
            }

            #endregion

            #region Programs

            // Declared outside the Programs branch but written only inside it.
            var programsValidationErrorMessage = "";
            if (currentPage.GroupName == "Programs" && currentPage.Name == "Assistance Programs")
            {
                // With Programs null, or with no program selected, the page passes without further
                // checks.
                if (application.Programs != null)
                {
                    bool programsIsSelected = application.Programs.Where(o => o.Selected == true).Any();
                    if (programsIsSelected)
                    {
                        programsValidationErrorMessage = string.Empty;

                        // Only selected programs without a case number are visited. Of those, only
                        // programs whose frmaProgram entry has IsHouseholdProgram set add a line.
                        // Each such program adds "Case Number Required :" plus its ShortName, so
                        // two such programs give two lines in one alert.
                        foreach (FreeReducedMealAppHouseholdProgram prog in application.Programs.Where(o => o.Selected == true && string.IsNullOrEmpty(o.CaseNumber)))
                        {
                            bool isProgramHousehold = frmaProgram.Where(o => o.ID == prog.ProgramID && o.IsHouseholdProgram == true).Any();
                            if (isProgramHousehold)
                            {
                                programsValidationErrorMessage += "\nCase Number Required : " + frmaProgram.Where(o => o.ID == prog.ProgramID).FirstOrDefault().ShortName;
                            }
                        }

                        if (!string.IsNullOrEmpty(programsValidationErrorMessage))
                        {
                            await DisplayAlert("Error", "Required Fields - \n\n" + programsValidationErrorMessage, "OK");
                            return false;
                        }

                    }
                }

                // Returning here ends validation for the Assistance Programs page, so none of the
                // later sections run for it even if its Order matches one of theirs.
                return true;
            }

            else if (currentPage.GroupName == "Programs" && currentPage.Name == "Foster Care")
            {
                // IsFosterChecked is a nullable answer, and null means no choice was made. This
                // early return keeps the (bool) cast in the next block from meeting null on this
                // page.
                if (application.IsFosterChecked == null)
                {
                    await DisplayAlert("Error", "Foster Care: is Required.", "OK");
                    return false;
                }
            }

            if (currentPage.GroupName == "Programs" && currentPage.Name == "Foster Care")
            {
                // A yes answer needs at least one child marked both IsStudent and IsFosterChild. A
                // no answer skips this check.
                if ((bool)application.IsFosterChecked)
                {
                    bool checkIfAnyStudentSelected = application.Children.Where(o => o.IsStudent == true && o.IsFosterChild == true).Any();
                    if (checkIfAnyStudentSelected == false)
                    {
                        await DisplayAlert("Error", "Foster Care: At least one student must be selected.", "OK");
                        return false;
                    }
                }
            }

            // This starts the else-if chain. The Children, Info Sharing, Certification, Adults and
            // SSN sections are reached only when the page is not Programs order 7 or 8.
            if (currentPage.GroupName == "Programs" && currentPage.Order == 7)
            {
                // Selected == null marks one of programs 4, 5 or 6 that has not been answered yet.
                // Both true and false count as answered.
                bool programADPD = application.Programs.Where(o => o.Selected == null && (o.ProgramID == 4 || o.ProgramID == 6 || o.ProgramID == 5)).Any();

                if (programADPD)
                {
                    string programQualiFyErrorMessage = "";
                    foreach (FreeReducedMealAppHouseholdProgram prog in application.Programs.Where(o => o.Selected == null && (o.ProgramID == 4 || o.ProgramID == 6 || o.ProgramID == 5)))
                    {
                        // Unanswered programs are reported only for a new application. For an
                        // existing one the message stays empty and the page passes. The else
                        // branch with the student check does not run either.
                        if (application.IsNewApplication)
                        {
                            programQualiFyErrorMessage += "\n" + frmaProgram.Where(o => o.ID == prog.ProgramID).FirstOrDefault().ShortName + "  is Required.";
                        }

                    }

                    if (!string.IsNullOrEmpty(programQualiFyErrorMessage))
                    {
                        await DisplayAlert("Error", programQualiFyErrorMessage, "OK");
                        return false;
                    }
                }

                else
                {

                    string programsMemberErrorMessage = "";
                    // Each of programs 4, 5 and 6 answered yes needs at least one child with
                    // IsStudent whose own Programs list has the same ProgramID selected. For
                    // example, program 5 selected with no student holding program 5 adds one line
                    // naming that program's ShortName.
                    foreach (FreeReducedMealAppHouseholdProgram prog in application.Programs.Where(o => o.Selected == true && (o.ProgramID == 4 || o.ProgramID == 6 || o.ProgramID == 5)))
                    {
                        Boolean programNotSelected = !application.Children.Where(o => o.IsStudent == true && o.Programs.Where(p => p.ProgramID == prog.ProgramID && p.Selected == true).Any()).Any();
                        if (programNotSelected)
                        {
                            programsMemberErrorMessage += "\nAt least one student must be selected. : " + frmaProgram.Where(o => o.ID == prog.ProgramID).FirstOrDefault().ShortName;
                        }

                    }

                    if (!string.IsNullOrEmpty(programsMemberErrorMessage))
                    {
                        await DisplayAlert("Error", programsMemberErrorMessage, "OK");
                        return false;
                    }
                }
            }

            else if (currentPage.GroupName == "Programs" && currentPage.Order == 8)
            {
                // An empty or null continueOrSubmit counts as no choice made on order 8.
                if (string.IsNullOrEmpty(application.continueOrSubmit))
                {
                    await DisplayAlert("Error", "Do you want to: is required.", "OK");
                    return false;
                }
            }
            #endregion

            #region Children

            else if (currentPage.GroupName == "Children")
            {
                // Each child whose HasIncome is still null gets its own line. The middle name is
                // inserted only when present.
                if (currentPage.Order == 10 && application.Children.Where(o => o.HasIncome == null).Any())//New Children and children with income
                {
                    string validationErrorMessage = "";

                    foreach (var child in application.Children)
                    {
                        if (child.HasIncome == null)
                            validationErrorMessage += "\nDoes " + child.FirstName + " " + (string.IsNullOrEmpty(child.MiddleName) ? "" : child.MiddleName + " ") + child.LastName + " have some income: is required.";
                    }

                    if (!string.IsNullOrEmpty(validationErrorMessage))
                    {
                        await DisplayAlert("Error", validationErrorMessage, "OK");
                        return false;
                    }
                }
                if (currentPage.GroupName == "Children" && currentPage.Order == 11)
                {
                    string validationErrorMessage = "";

                    // The "receives income" message is chosen when the current child has no income
                    // records and one of three things holds: nothing is selected at all, or the
                    // list is null, or the number of selections for this child equals the count of
                    // childIncomeType entries. When it is set, the per-type checks below are
                    // skipped, so the alert carries only that message.
                    if (application.Children.Where(o => o.ID == currentChild.ID && (o.Income == null || !o.Income.Any())).Any())
                    {
                        if (incomeSelectedList==null || incomeSelectedList.Count()==0 || childIncomeType.Count()==incomeSelectedList.Where(o=>o.childId==currentChild.ID).Count())
                        {
                            validationErrorMessage = "On a previous page, you indicated that " + currentChild.FirstName + (string.IsNullOrEmpty(currentChild.MiddleName) ? "" : " " + currentChild.MiddleName) + " " + currentChild.LastName + " receives income. Please enter this income or correct your previous answer.";
                        }
                    }

                    if (string.IsNullOrEmpty(validationErrorMessage))
                    {
                        // Each child income type needs a selection for the current child. Every
                        // stored income record of that type for the child is then checked for
                        // Amount and Frequency, and hourly records are also checked for Hours and
                        // Per.
                        foreach (var incomeType in childIncomeType)
                        {
                            if (!incomeSelectedList.Any(o => o.childId == currentChild.ID && o.incomeTypeId == incomeType.ID))
                            {
                                validationErrorMessage += "\n" + incomeType.Name + ": is Required";
                            }

                            if (application.Children.Where(o => o.ID == currentChild.ID && o.Income != null && o.Income.Any()).Any())
                            {
                                foreach (FreeReducedMealAppChildIncome doc in application.Children.Where(o => o.ID == currentChild.ID).FirstOrDefault().Income.Where(o => o.ChildID == currentChild.ID && o.ChildIncomeTypeID == incomeType.ID))
                                {
                                    if (doc.Amount == null)
                                    {
                                        validationErrorMessage += "\nIncome: is Required";

                                    }

                                    if (string.IsNullOrEmpty(doc.Frequency))
                                    {
                                        validationErrorMessage += "\nFrequency: is Required";
                                    }

                                    // The frequency test uses ToLower, so "Hourly" or "HOURLY"
                                    // also require hours.
                                    if (!string.IsNullOrEmpty(doc.Frequency) && doc.Frequency.ToLower() == "hourly")
                                    {
                                        if (doc.Hours == null)
                                        {
                                            validationErrorMessage += "\nHours: is Required";
                                        }
                                    }

                                    if (!string.IsNullOrEmpty(doc.Frequency) && doc.Frequency.ToLower() == "hourly" && string.IsNullOrEmpty(doc.Per))
                                    {
                                        validationErrorMessage += "\nHours/Per: is Required";
                                    }

                                    if (!string.IsNullOrEmpty(doc.Frequency) && doc.Frequency.ToLower() == "hourly")
                                    {
                                        // This runs only when both Hours and Per are present,
                                        // since missing ones are reported above. The limit is 744,
                                        // or 168 when Per is "week" in any case. For example, 200
                                        // hours per week exceeds 168 and adds the invalid-hours
                                        // line, while 200 with any other Per value stays within
                                        // 744.
                                        if(doc.Hours!=null && !string.IsNullOrEmpty(doc.Per))
                                        {
                                                var max = 744;
                                                if (doc.Per.ToLower() == "week")
                                                {
                                                    max = 168;
                                                }

                                                if (doc.Hours> Convert.ToDecimal(max))
                                                {
                                                    validationErrorMessage += "\nHours: Please enter a valid number of hours.";
                                                }
                                        }
                                        
                                    }
                                }
                            }
                        }

                    }

                    if (!string.IsNullOrEmpty(validationErrorMessage))
                    {
                        await DisplayAlert("Error", validationErrorMessage, "OK");
                        return false;
                    }
                }
            }

            #endregion

            #region Info Sharing
            else if (currentPage.Order == 23)
            {
                string errorString = "";

                // With no info-sharing entries at all, every waiver lookup is reported as
                // required, in Id order.
                if(application.InfoSharing ==null || !application.InfoSharing.Any())
                { 
                    foreach (LookUpData waiver in confidentiallyWaiverLookups.OrderBy(o => o.Id))
                    {
                         errorString += "\n" + waiver.CodeDescription + ": is required.";
                    }
                }
                else
                foreach (LookUpData waiver in confidentiallyWaiverLookups.OrderBy(o=>o.Id))
                {
                    // WaiverProgramID is turned into a string to match the lookup's Id. A waiver
                    // counts as answered only if some entry for it has a non-empty ShareWith. An
                    // answered waiver whose ShareWith is exactly "selected" still fails when its
                    // StudentIds is null or empty. Each waiver adds at most one line.
                    if(!application.InfoSharing.Where(o=>o.WaiverProgramID.ToString()== waiver.Id && !string.IsNullOrEmpty(o.ShareWith)).Any())
                    {
                        errorString += "\n"+ waiver.CodeDescription+": is required.";
                    }
                    else if (application.InfoSharing.Where(o => o.WaiverProgramID.ToString() == waiver.Id && o.ShareWith== "selected" && (o.StudentIds==null || o.StudentIds.Count==0)).Any())
                    {
                        errorString += "\n" + waiver.CodeDescription + ": Select at least one student.";
                    }
                }
                if (!string.IsNullOrEmpty(errorString))
                {
                    await DisplayAlert("Error", errorString, "OK");
                    return false;
                }
            }
            #endregion

            #region Certification and Submission

            else if (currentPage.Order == 24)
            {
                // A non-empty CertifiedByName stands for the certify box being checked. An empty
                // or null value blocks the page.
                if (string.IsNullOrEmpty(application.CertifiedByName))
                {
                    await DisplayAlert("Error", "I certify... : must be checked before the application can be submitted.", "OK");
                    return false;
                }
            }
            #endregion

            #region Adults

            else if (currentPage.Order == 13)
            {
                string adultsValidationErrorMessage = "";

                // Every adultIncomeType question needs an incomeSelectedList entry for the current
                // adult with that AdultQuestionId.
                foreach (var question in adultIncomeType)
                {
                    if (!incomeSelectedList.Any(o => o.adultId == currentAdult.ID && o.AdultQuestionId == question.ID))
                    {
                        adultsValidationErrorMessage += "\n" + question.Name + " : is Required";
                    }
                }

                if (!string.IsNullOrEmpty(adultsValidationErrorMessage))
                {
                    await DisplayAlert("Error", adultsValidationErrorMessage, "OK");
                    return false;
                }
            }

            else if (currentPage.Order == 14 || currentPage.Order == 15 || currentPage.Order == 16
                 || currentPage.Order == 17 || currentPage.Order == 18 || currentPage.Order == 19 || currentPage.Order == 20)
            {
                string adultsValidationErrorMessage = "";
                // add becomes true only when some sub type on this page has both an income record
                // for the adult and a matching selection. It decides the final message below.
                bool add = false;

                // Order 14 also requires the deployment answer, stored as a selection with
                // AdultSubQuestionId -99. The check is skipped when incomeSelectedList is null.
                if(currentPage.Order==14)
                {
                    if (incomeSelectedList != null && !incomeSelectedList.Any(o => o.adultId == currentAdult.ID && o.AdultSubQuestionId == -99))
                    {
                        adultsValidationErrorMessage+="Is " + currentAdult.FirstName + " " + (string.IsNullOrEmpty(currentAdult.MiddleName) ? "" : currentAdult.MiddleName + " ") + currentAdult.LastName+ " currently deployed?: is Required";
                    }
                }

                // Only sub types belonging to adultIncomeTypeCurrentPage are checked. A sub type
                // with no income record for the adult must at least have a selection. One with
                // both a record and a selection sets add.
                foreach (var incomeType in adultIncomeSubTypes.Where(o => o.AdultIncomeTypeID == adultIncomeTypeCurrentPage))
                {
                    if (!application.Adults.Where(i => i.ID == currentAdult.ID && i.Income != null && i.Income.Where(x => x.AdultID == currentAdult.ID && x.AdultIncomeSubTypeID ==incomeType.ID).Any()).Any())
                    {
                        if (!incomeSelectedList.Any(o => o.adultId == currentAdult.ID && o.AdultSubQuestionId == incomeType.ID))
                        {
                            adultsValidationErrorMessage += "\n" + incomeType.Name + ": is Required";
                        }
                    }
                    else if(incomeSelectedList.Any(o => o.adultId == currentAdult.ID && o.AdultSubQuestionId == incomeType.ID))
                    {
                        add = true;
                    }
                    if (application.Adults.Where(o => o.ID == currentAdult.ID && o.Income != null && o.Income.Any()).Any())
                    {
                        // Each stored income record for this adult and sub type gets the same
                        // Amount, Frequency, Hours and Per checks as child income. The same 744 or
                        // 168 hour limit applies.
                        foreach (FreeReducedMealAppAdultIncome doc in application.Adults.Where(o => o.ID == currentAdult.ID).FirstOrDefault().Income.Where(o => o.AdultID == currentAdult.ID && o.AdultIncomeSubTypeID == incomeType.ID))
                        {
                            if (doc.Amount == null)
                            {
                                adultsValidationErrorMessage += "\nIncome: is Required";

                            }

                            if (string.IsNullOrEmpty(doc.Frequency))
                            {
                                adultsValidationErrorMessage += "\nFrequency: is Required";
                            }

                            if (!string.IsNullOrEmpty(doc.Frequency) && doc.Frequency.ToLower() == "hourly")
                            {
                                if (doc.Hours == null)
                                {
                                    adultsValidationErrorMessage += "\nHours: is Required";
                                }
                            }

                            if (!string.IsNullOrEmpty(doc.Frequency) && doc.Frequency.ToLower() == "hourly" && string.IsNullOrEmpty(doc.Per))
                            {
                                adultsValidationErrorMessage += "\nHours/Per: is Required";
                            }
                            if (!string.IsNullOrEmpty(doc.Frequency) && doc.Frequency.ToLower() == "hourly")
                            {
                                if (doc.Hours!=null && !string.IsNullOrEmpty(doc.Per))
                                {
                                        int max = 744;
                                        if (doc.Per.ToLower() == "week")
                                        {
                                            max = 168;
                                        }

                                        if (doc.Hours > Convert.ToDecimal(max))
                                        {
                                            adultsValidationErrorMessage += "\nHours: Please enter a valid number of hours.";
                                        }
                                }

                            }
                        }
                    }

                }

                // When add is still false, the accumulated message is replaced rather than
                // appended. The alert then shows only the "receives income" text, and any line
                // gathered above, including the deployment one, is dropped. These pages therefore
                // fail unless at least one sub type has both a record and a selection.
                if(!add)
                {
                    adultsValidationErrorMessage = "On a previous page, you indicated " + currentAdult.FirstName + " " + (string.IsNullOrEmpty(currentAdult.MiddleName) ? "" : currentAdult.MiddleName + " ") + currentAdult.LastName + " receives income from one of these sources. Please enter this income or correct your previous answer.";
                }

                if(!string.IsNullOrEmpty(adultsValidationErrorMessage))
                {
                    await DisplayAlert("Error", adultsValidationErrorMessage, "OK");
                    return false;
                }
            }

            #endregion

            #region Last 4SSN

            else if (currentPage.Order == 21 )
            {
                // Without No SSN checked, LastFourSSN must be present and at most 9999. For
                // example, 12345 fails the second check, while 123 passes because the value is
                // only bounded above.
                if (!(application.NoSSN))
                {
                    if (application.LastFourSSN == null)
                        {
                        await DisplayAlert("Error", "You must either provide the four digits or check No SSN.", "OK");
                        return false;
                    }
                }

                if (!application.NoSSN)
                {
                    if (application.LastFourSSN!=null && application.LastFourSSN > 9999)
                    {
                        await DisplayAlert("Error", "Last Four Digits : Please provide only last four digits of the Social Security number.", "OK");
                        return false;
                    }
                }

                // With No SSN checked, a stored value above zero is rejected, while null or 0
                // passes.
                if (application.NoSSN == true)
                {
                    if (application.LastFourSSN != null && application.LastFourSSN > 0)
                    {
                        await DisplayAlert("Error", "Do not check No SSN if you have provided the last four digits of your Social Security number.", "OK");
                        return false;
                    }

                    
                }
            }
            #endregion


            // Reached by pages that match no branch and by any branch whose checks found nothing.
            return true;
        }
    }
}
