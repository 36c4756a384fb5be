/*
 * Supports the same form's paging, completion tracking and income handling. changePage makes a
 * page current by its Order and refreshes the step bar when the page group changes, while
 * getNextAdultIncomePageIndex and getPreviousAdultIncomePageIndex step through income pages 14 to
 * 20 for the adult held in currentAdult. Completed pages are recorded per page, child and adult in
 * application.CompletedPages, and pageHasBeenCompleted reads them back for currentPage.
 * ConvertedToAnnual turns each income entry into a yearly figure, which
 * CalculateAnnualHouseholdIncome sums over children and adults for display; the remaining helpers
 * format amounts, filter children, build the unsaved-changes prompt and choose frequency options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Student360Mobile.Enumerations;
using Student360Mobile.Helpers;
using Student360Mobile.CustomControls;
using Student360Mobile.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using ZXing;

namespace Student360Mobile.Pages
{
    public partial class FRMACustomForm : ContentPage
	{
        /// <summary>
        /// newIndex is a page Order, not a list position.
        /// </summary>
        private void changePage(int newIndex)
        {
            var nextPage = allPages.Where(o => o.Order == newIndex).FirstOrDefault();
            // On the first call currentPage is null, so it is set to the target first, which makes
            // the group comparison below meaningful.
            if (currentPage == null)
            {
                currentPage = nextPage;
            }
            // The step bar and its title are refreshed only when the page moves into another
            // group, or when the title has never been filled.
            if (nextPage.PageGroupID != currentPage.PageGroupID || string.IsNullOrEmpty(StepsName.Text))
            {
                // The group's Order is used both as the step number and to look the group's Name
                // back up.
                var groupIndex = allGroups.Where((FreeReducedMealAppPageGroups o) => o.ID == nextPage.PageGroupID).FirstOrDefault().Order;
                CurrentStep = groupIndex;
                StepsBar.StepSelected = groupIndex;
                StepsName.Text = allGroups.Where(o => o.Order == groupIndex).FirstOrDefault().Name;
            }
            currentPage = nextPage;
            if (newIndex == 1)
            {
                isFirstPage = true;
            }
            else
            {
                isFirstPage = false;
            }
            // Treats Orders as running 1 to N, so Order 1 is the first page and an Order equal to
            // the page count is the last.
            if (allPages.Count() == newIndex)
            {
                isLastPage = true;
            }
            else
            {
                isLastPage = false;
            }
        }
        private bool pageHasBeenCompleted(FreeReducedMealAppChild selectedChild, FreeReducedMealAppAdult selectedAdult = null)
        {
            // A completion record matches on page ID, plus the child ID on single-child pages and
            // the adult ID on single-adult pages; on such a page a null child or adult never
            // matches.
            return application.CompletedPages.Where(o => o.PageID == currentPage.ID && (!currentPage.IsSingleChildPage || (selectedChild != null && o.ChildID == selectedChild.ID)) && (!currentPage.IsSingleAdultPage || (selectedAdult != null && o.AdultID == selectedAdult.ID))).Any();
        }
        private void SetCompletedPage(FreeReducedMealAppPages page)
        {
            FreeReducedMealAppCompletedPages completedPage = new FreeReducedMealAppCompletedPages();
            completedPage.PageID = page.ID;
            // Child and adult IDs are stored only for pages repeated per child or per adult, so a
            // shared page gets one record whoever is current.
            if (page.IsSingleChildPage && currentChild != null)
            {
                completedPage.ChildID = currentChild.ID;
            }
            if (page.IsSingleAdultPage && currentAdult != null)
            {
                completedPage.AdultID = currentAdult.ID;
            }
            // Each page, child and adult triple is added once, so revisiting a page leaves a
            // single record.
            if (!application.CompletedPages.Any(o => o.PageID == completedPage.PageID && o.ChildID == completedPage.ChildID && o.AdultID == completedPage.AdultID))
            {
                application.CompletedPages.Add(completedPage);
            }
            // The page controls are saved every time, even when the record already existed.
            this.SavePageControlsForHTML();
        }
        private void AddIncomeSelected(int incomeTypeId, int? ChildId = null, int? AdultId = null, int? adultQuestionId = null, int? adultSubQuestionId = null)
        {
            // Null optional IDs act as wildcards in the duplicate check: an existing entry for
            // income type 3 with child 5 blocks AddIncomeSelected(3) with no child, but not
            // AddIncomeSelected(3, 6).
            if (!incomeSelectedList.Any(o => (!AdultId.HasValue || o.adultId == AdultId)
                                    && (!ChildId.HasValue || o.childId == ChildId)
                                    && (o.incomeTypeId == incomeTypeId && (!adultQuestionId.HasValue || o.AdultQuestionId == adultQuestionId) && (!adultSubQuestionId.HasValue || o.AdultSubQuestionId == adultSubQuestionId))))
            {
                incomeSelectedList.Add(new IncomeSelected { childId = ChildId, incomeTypeId = incomeTypeId, adultId = AdultId, AdultQuestionId = adultQuestionId, AdultSubQuestionId = adultSubQuestionId });
            }
        }
        decimal ConvertedToAnnual(string frequency, string per, decimal? hours, decimal? amount)
        {
            int weekMultiple = 52;
            int monthMultiple = 12;
            decimal multiple = 1;
            // Labels are compared in lower case; an unknown label keeps a multiplier of 1, so its
            // amount counts as yearly. A null frequency throws here.
            switch (frequency.ToLower())
            {
                case "yearly":
                    multiple = 1;
                    break;
                case "monthly":
                    multiple = 12;
                    break;
                case "twice per month":
                    multiple = 24;
                    break;
                case "every two weeks":
                    multiple = 26;
                    break;
                case "weekly":
                    multiple = 52;
                    break;
                case "hourly":
                    if (per.ToLower() == "week")
                    {
                        // Hourly pay is scaled by hours times 52 when per is week and by hours
                        // times 12 for any other per value; for example 15 at 40 hours per week
                        // gives 15 x 52 x 40 = 31,200.
                        multiple = weekMultiple * (hours ?? 0);
                    }
                    else
                    {
                        multiple = monthMultiple * (hours ?? 0);
                    }
                    break;
                default:
                    break;
            }
            // A missing amount counts as 0, so the product below always has a value for Value to
            // return.
            if (amount == null)
            {
                amount = 0;
            }
            decimal? annualIncome = amount * multiple;

            return annualIncome.Value;
        }
        private int getNextAdultIncomePageIndex()
        {
            // Works on list positions from FindIndex and converts back to an Order only at the
            // end, so the comparisons need pages 14 to 20 to sit in the list in ascending ID
            // order.
            var currentPageIndex = allPages.FindIndex(o => o.ID == currentPage.ID);
            var nextPageIndex = currentPageIndex + 1;
            var adultIndex = 0;
            if (currentAdult != null)
            {
                // Position of the adult after the current one; with no current adult it is 0, so
                // the first adult is picked.
                adultIndex = application.Adults.FindIndex(o => o == currentAdult) + 1;
            }
            if (currentAdult != null && currentAdult.IncomeTypeIds == null)
            {
                currentAdult.IncomeTypeIds = new List<int>();
            }
            // Income type IDs 1 to 7 map to pages 14 to 20, and the first such page after the
            // current one whose type the adult has is chosen. Example: an adult with types 2 and 5
            // goes 13, 15, 18, then to the next adult's page 13, or page 21 after the last adult.
            if (currentPageIndex < allPages.FindIndex(o => o.ID == 14) && currentAdult != null && currentAdult.IncomeTypeIds.Contains(1))
            {
                nextPageIndex = allPages.FindIndex(o => o.ID == 14);
            }
            else if (currentPageIndex < allPages.FindIndex(o => o.ID == 15) && currentAdult != null && currentAdult.IncomeTypeIds.Contains(2))
            {
                nextPageIndex = allPages.FindIndex(o => o.ID == 15);
            }
            else if (currentPageIndex < allPages.FindIndex(o => o.ID == 16) && currentAdult != null && currentAdult.IncomeTypeIds.Contains(3))
            {
                nextPageIndex = allPages.FindIndex(o => o.ID == 16);
            }
            else if (currentPageIndex < allPages.FindIndex(o => o.ID == 17) && currentAdult != null && currentAdult.IncomeTypeIds.Contains(4))
            {
                nextPageIndex = allPages.FindIndex(o => o.ID == 17);
            }
            else if (currentPageIndex < allPages.FindIndex(o => o.ID == 18) && currentAdult != null && currentAdult.IncomeTypeIds.Contains(5))
            {
                nextPageIndex = allPages.FindIndex(o => o.ID == 18);
            }
            else if (currentPageIndex < allPages.FindIndex(o => o.ID == 19) && currentAdult != null && currentAdult.IncomeTypeIds.Contains(6))
            {
                nextPageIndex = allPages.FindIndex(o => o.ID == 19);
            }
            else if (currentPageIndex < allPages.FindIndex(o => o.ID == 20) && currentAdult != null && currentAdult.IncomeTypeIds.Contains(7))
            {
                nextPageIndex = allPages.FindIndex(o => o.ID == 20);
            }
            else if (adultIndex < application.Adults.Count())
            {
                // Advancing currentAdult here is what moves the adult loop on; page 13 then starts
                // over for that adult.
                currentAdult = application.Adults[adultIndex];
                nextPageIndex = allPages.FindIndex(o => o.ID == 13);
            }
            else
            {
                nextPageIndex = allPages.FindIndex(o => o.ID == 21);
            }

            return allPages[nextPageIndex].Order;
        }
        private int getPreviousAdultIncomePageIndex()
        {
            var currentPageIndex = allPages.FindIndex(o => o.ID == currentPage.ID);
            var previousPageIndex = currentPageIndex - 1;
            // Mirror of the forward walk, checked from type 7 down: the nearest earlier page whose
            // type the adult has, else page 13. currentAdult and its IncomeTypeIds must be set.
            // Example: types 2 and 5, starting from page 21, give 18, then 15, then 13.
            if (currentPageIndex > allPages.FindIndex(o => o.ID == 20) && currentAdult.IncomeTypeIds.Contains(7))
            {
                previousPageIndex = allPages.FindIndex(o => o.ID == 20);
            }
            else if (currentPageIndex > allPages.FindIndex(o => o.ID == 19) && currentAdult.IncomeTypeIds.Contains(6))
            {
                previousPageIndex = allPages.FindIndex(o => o.ID == 19);
            }
            else if (currentPageIndex > allPages.FindIndex(o => o.ID == 18) && currentAdult.IncomeTypeIds.Contains(5))
            {
                previousPageIndex = allPages.FindIndex(o => o.ID == 18);
            }
            else if (currentPageIndex > allPages.FindIndex(o => o.ID == 17) && currentAdult.IncomeTypeIds.Contains(4))
            {
                previousPageIndex = allPages.FindIndex(o => o.ID == 17);
            }
            else if (currentPageIndex > allPages.FindIndex(o => o.ID == 16) && currentAdult.IncomeTypeIds.Contains(3))
            {
                previousPageIndex = allPages.FindIndex(o => o.ID == 16);
            }
            else if (currentPageIndex > allPages.FindIndex(o => o.ID == 15) && currentAdult.IncomeTypeIds.Contains(2))
            {
                previousPageIndex = allPages.FindIndex(o => o.ID == 15);
            }
            else if (currentPageIndex > allPages.FindIndex(o => o.ID == 14) && currentAdult.IncomeTypeIds.Contains(1))
            {
                previousPageIndex = allPages.FindIndex(o => o.ID == 14);
            }
            else
            {
                previousPageIndex = allPages.FindIndex(o => o.ID == 13);
            }

            return allPages[previousPageIndex].Order;
        }
        private bool FrmaAllStudentsInProgram()
        {
            // True when every student child is a foster child or has a selected program; true as
            // well when there are no student children.
            return application.Children.Where(o => o.IsStudent).All(o => (o.IsFosterChild || o.Programs.Find(x => x.Selected) != null));
        }
        private List<FreeReducedMealAppChild> frmaChildFilter(bool? isStudent = null, bool? hasStudentID = null)
        {
            // Each argument left null skips its filter; hasStudentID false matches a null or
            // non-positive StudentID.
            return application.Children.Where(child => (child.IsStudent == (isStudent ?? child.IsStudent)) && ((hasStudentID == true && child.StudentID > 0) || (hasStudentID == false && (child.StudentID == null || child.StudentID <= 0)) || (hasStudentID == null))).ToList();
        }
        private string FormatChildAmountToDisplay(FreeReducedMealAppChildIncome inc)
        {
            // Amounts use the en-US number format whatever the device culture, for example "-
            // $1,234.50 Monthly" after the type name; hourly entries append the hours and the
            // per-period total, such as 15 at 40 hours giving " x 40.00 hours per week = $600.00
            // per week" when Per is week.
            string textToShow = childIncomeType.Where(o => o.ID == inc.ChildIncomeTypeID).FirstOrDefault().Name + " - $" + inc.Amount.GetValueOrDefault().ToString("N", new System.Globalization.CultureInfo("en-US")) + " " + inc.Frequency;
            if (inc.Frequency.ToLower() == "hourly")
            {
                textToShow += " x " + inc.Hours.GetValueOrDefault().ToString("0.00") + " hours per " + inc.Per + " = $" + (inc.Amount * inc.Hours).GetValueOrDefault().ToString("N", new System.Globalization.CultureInfo("en-US")) + " per " + inc.Per;
            }
            return textToShow;
        }
        private string FormatAadultmountToDisplay(FreeReducedMealAppAdultIncome inc)
        {
            string incomeType = "";
            // The sub type's ShortName is shown when present, otherwise its full Name.
            if (String.IsNullOrEmpty(adultIncomeSubTypes.Where(o => o.ID == inc.AdultIncomeSubTypeID).FirstOrDefault().ShortName))
            {
                incomeType = adultIncomeSubTypes.Where(o => o.ID == inc.AdultIncomeSubTypeID).FirstOrDefault().Name;
            }
            else
            {
                incomeType = adultIncomeSubTypes.Where(o => o.ID == inc.AdultIncomeSubTypeID).FirstOrDefault().ShortName;
            }
            string textToShow = incomeType + " - $" + inc.Amount.GetValueOrDefault().ToString("N", new System.Globalization.CultureInfo("en-US")) + " " + inc.Frequency;
            if (inc.Frequency.ToLower() == "hourly")
            {
                textToShow += " x " + inc.Hours.GetValueOrDefault().ToString("0.00") + " hours per " + inc.Per + " = $" + (inc.Amount * inc.Hours).GetValueOrDefault().ToString("N", new System.Globalization.CultureInfo("en-US")) + " per " + inc.Per;
            }
            
            return textToShow;
        }
        private string FrmaAnnualHouseholdIncome()
        {
            string returnValue = "$0.00";
            decimal? amount = CalculateAnnualHouseholdIncome();
            if (amount != null)
            {
                // Same en-US format, so 31200 shows as "$31,200.00".
                returnValue = "$" + amount.GetValueOrDefault().ToString("N", new System.Globalization.CultureInfo("en-US"));
            }
            return returnValue;
        }
        private decimal CalculateAnnualHouseholdIncome()
        {

            decimal annualIncome = 0;
            //Add up annual children income
            if (application.Children != null)
            {
                // Each child income entry is converted to a yearly figure and added; a child with
                // a null Income list adds nothing.
                application.Children.ForEach((FreeReducedMealAppChild c) => { if (c.Income != null) { c.Income.ForEach((FreeReducedMealAppChildIncome i) => { annualIncome += ConvertedToAnnual(i.Frequency, i.Per, i.Hours, i.Amount); }); } });
            }
            //Add up annual adult income
            if (application.Adults != null)
            {
                // Adult entries go through the same conversion, so one household total covers both
                // lists.
                application.Adults.ForEach((FreeReducedMealAppAdult c) => { if (c.Income != null) { c.Income.ForEach((FreeReducedMealAppAdultIncome i) => { annualIncome += ConvertedToAnnual(i.Frequency, i.Per, i.Hours, i.Amount); }); } });

            }

            // decimal.Round with no mode rounds halves to even, so 10.125 becomes 10.12.
            return decimal.Round(annualIncome, 2);
        }
        private void DisplaySaveAndContinuePopup()
        {
            // The prompt is described through the shared Globals.MultiSelectComboData, replacing
            // any earlier options, and RedirectedFrom tags it as FRMASaveContinue.
            Globals.MultiSelectComboData = new MultiSelectComboOptions { items = new List<LookUpData>() };
            Globals.MultiSelectComboData.CancelButtonText = string.Empty;
            Globals.MultiSelectComboData.ConvertInButtonMode = true;
            Globals.MultiSelectComboData.RedirectedFrom = "FRMASaveContinue";
            Globals.MultiSelectComboData.HeaderText = "WARNING";
            Globals.MultiSelectComboData.pageText = "Changes have been entered but not saved. If you continue without saving, the changes will be lost.";
            Globals.MultiSelectComboData.BlankFieldText = string.Empty;
            Globals.MultiSelectComboData.HideSelectAll = true;
            Globals.MultiSelectComboData.HideClearAll = true;
            // Three choices, whose Id and Sequence fix their order.
            Globals.MultiSelectComboData.items.Add(new LookUpData { Id = "1", Code = "Save and Continue", CodeDescription = "Save and Continue", Default = false, Sequence = 0 });
            Globals.MultiSelectComboData.items.Add(new LookUpData { Id = "2", Code = "Continue without Saving", CodeDescription = "Continue without Saving", Default = false, Sequence = 1 });
            Globals.MultiSelectComboData.items.Add(new LookUpData { Id = "3", Code = "Cancel", CodeDescription = "Cancel", Default = false, Sequence = 2 });
            IsDirty = true;
            // The modal push is not awaited, so this method returns before the user picks an
            // option.
            Navigation.PushModalAsync(new CommonMultiSelectCombo());
        }
        private void SetFrequencyDropDownForAdultIncome(int subTypeId)
        {
            // Options depend on the adult income sub type: 4 also allows Hourly, 8 and 1 allow
            // Yearly through Weekly, and all others drop Yearly and Hourly. Each label,
            // lower-cased, matches a frequency ConvertedToAnnual handles.
            if (subTypeId == 4)
            {
                FrequencyActionCodeOverride = new List<string>();
                FrequencyActionCodeOverride.Add("Yearly");
                FrequencyActionCodeOverride.Add("Monthly");
                FrequencyActionCodeOverride.Add("Twice per month");
                FrequencyActionCodeOverride.Add("Every two weeks");
                FrequencyActionCodeOverride.Add("Weekly");
                FrequencyActionCodeOverride.Add("Hourly");

            }
            else if (subTypeId == 8 || subTypeId == 1)
            {
                FrequencyActionCodeOverride = new List<string>();
                FrequencyActionCodeOverride.Add("Yearly");
                FrequencyActionCodeOverride.Add("Monthly");
                FrequencyActionCodeOverride.Add("Twice per month");
                FrequencyActionCodeOverride.Add("Every two weeks");
                FrequencyActionCodeOverride.Add("Weekly");
            }
            else
            {
                FrequencyActionCodeOverride = new List<string>();
                FrequencyActionCodeOverride.Add("Monthly");
                FrequencyActionCodeOverride.Add("Twice per month");
                FrequencyActionCodeOverride.Add("Every two weeks");
                FrequencyActionCodeOverride.Add("Weekly");
            }
        }
    }
}
