/*
 * Builds the on-screen form one control definition at a time and handles the popup for people from
 * a previous submission. RenderControl records each control and fills merge-field tokens into its
 * text. It then picks or creates the StackLayout numbered StackNo inside formStack and hands the
 * control to a builder chosen by its type and, for components, by CustomFieldRefName.
 * DisplayPreiousChildPopup fills the shared Globals.MultiSelectComboData with earlier children or
 * adults, numbers each person with tempId and opens CommonMultiSelectCombo modally.
 * SubscribePreviousChildAdultPopupWindow must be subscribed to the completion message, and it uses
 * those tempId values to copy the checked people into application.Children or application.Adults.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;
using System.Text.RegularExpressions;
using Student360Mobile.Models;
using System.Reflection;
using Student360Mobile.CustomControls;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System.Collections;

namespace Student360Mobile.Pages
{
    public partial class FRMACustomForm : ContentPage
    {
        /// <summary>
        /// Controls passed with the same StackNo share one StackLayout, which starts vertical and
        /// turns horizontal once a second control arrives, so later controls in that stack render
        /// side by side.
        /// </summary>
        private void RenderControl(EFormControl ctrl, int StackNo, bool Row, int indentOverride = 0)
        {
            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);

            // Every control is recorded in formControls before rendering, whatever its type,
            // including dividers and component names that match no case below.
            formControls.Add(ctrl);
            // Only a positive override replaces the control's own Indent; 0 or a negative value
            // leaves the defined Indent in place.
            if (indentOverride > 0)
            {
                ctrl.Indent = indentOverride;
            }

            //override child ref here as we added fields every sheet
            if (currentPage.Order == 11 && currentChild != null && MergeFields != null)
            {
                // On the page with Order 11 the shared <<Child Name>> merge field is pointed at
                // currentChild before substitution runs, and only a field flagged UseOnFRMA
                // qualifies.
                var childNameField = MergeFields.Where(o => o.FieldName == "<<Child Name>>" && o.UseOnFRMA).FirstOrDefault();
                // The name is first, an optional middle with its trailing space, then last: First,
                // null, Last gives "First Last" and First, Mid, Last gives "First Mid Last".
                if (childNameField != null)
                    childNameField.Value = currentChild.FirstName + " " + (string.IsNullOrEmpty(currentChild.MiddleName) ? "" : currentChild.MiddleName + " ") + currentChild.LastName;
            }

            if (MergeFields != null)
            {
                // Merge fields whose Value is null are skipped, so their tokens stay in the text
                // unchanged.
                foreach (var item in MergeFields.Where(o => o.Value != null))
                {
                    // Angle brackets in the field name are HTML-escaped so the token matches its
                    // encoded form in the control text: <<Child Name>> is searched as
                    // &lt;&lt;Child Name&gt;&gt;, ignoring case. The escaped name is used as a
                    // regular expression pattern. A null control Value stays null.
                    ctrl.Value = ctrl.Value == null ? ctrl.Value :
                        Regex.Replace(ctrl.Value, item.FieldName.Replace("<", "&lt;").Replace(">", "&gt;"), item.Value, RegexOptions.IgnoreCase);
                }
            }

            // A divider is placed in stack StackNo+1 instead of StackNo; the increment only
            // affects this call.
            if (ctrl.ControlType.ToLower().Trim() == "divider")
                StackNo++;

            StackLayout sl;
            sl = formStack.Children.Where(o => o.ClassId == "Stack" + StackNo.ToString()).FirstOrDefault() as StackLayout;

            // A missing stack is created vertical and is attached to formStack only at the end of
            // this method, after its content has been added. An existing stack is already attached
            // and is switched to horizontal so the new control sits beside the ones already in it.
            if (!formStack.Children.Where(o => o.ClassId == "Stack" + StackNo.ToString()).Any())
            {
                sl = new StackLayout()
                {
                    Spacing = parentStackSpacing,
                    Orientation = StackOrientation.Vertical,
                    ClassId = "Stack" + StackNo.ToString(),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                };
            }
            else
            {
                sl = formStack.Children.Where(o => o.ClassId == "Stack" + StackNo.ToString()).FirstOrDefault() as StackLayout;
                sl.Orientation = StackOrientation.Horizontal;
            }

            switch (ctrl.ControlType.ToLower().Trim())
            {
                case "divider":
                    AddDivider(ctrl, StackNo, sl);
                    break;
                case "text":
                    AddExtendedWebViewForText(ctrl, StackNo, sl);

                    break;
                case "component":
                    // A component name not listed below adds nothing to the stack, but the control
                    // is still in formControls and still counts toward PageControlCounter.
                    switch (ctrl.CustomFieldRefName.ToLower().Trim())
                    {
                        case "signaturecheckbox":
                            AddSignatureCheckbBox(ctrl, StackNo, sl);
                            break;
                        case "signaturestamp":
                            AddSignatureStamp(ctrl, StackNo, sl);
                            break;
                        case "knownstudents":
                            AddKnownStudents(ctrl, StackNo, sl);
                            break;
                        case "otherstudentlist":
                            AddOtherStudents(ctrl, StackNo, sl);                            
                            break;
                        case "householdprograms":
                            AddHouseholdPrograms(ctrl, StackNo, sl);
                            break;
                        case "fostercarebuttons":
                            FosterCareButtons(ctrl, StackNo, sl);
                            break;
                        case "mckinneyventobuttons":
                            // These three cases share one builder, and the single true flag tells
                            // it which of mckinneyventobuttons, mepbuttons or runawayyouthbuttons
                            // is being rendered.
                            MckinneyVentoButtons(ctrl, StackNo, sl, true, false, false);
                            break;
                        case "mepbuttons":
                            MckinneyVentoButtons(ctrl, StackNo, sl, false, true, false);
                            break;
                        case "runawayyouthbuttons":
                            MckinneyVentoButtons(ctrl, StackNo, sl, false, false, true);
                            break;
                        case "programsummary":
                            programSummary(ctrl, StackNo, sl);
                            break;
                        case "proceedorsubmit":
                            ProceedOrSubmit(ctrl, StackNo, sl);
                            break;
                        case "allstudents":
                            AllStudents(ctrl, StackNo, sl);
                            break;
                        case "nonstudentchildren":
                            NonStudentChildren(ctrl, StackNo, sl);
                            break;
                        case "childhasincomelist":
                            ChildHasIncomeList(ctrl, StackNo, sl);
                            break;
                        case "childincomequestions":
                            ChildIncomeQuestions(ctrl, StackNo, sl);
                            break;
                        case "knownadults":
                            KnownAdults(ctrl, StackNo, sl);
                            break;
                        case "otheradults":
                            OtherAdults(ctrl, StackNo, sl);
                            break;
                        case "adultincometypequestions":

                            // Both frequency lists are rebuilt each time this component renders.
                            // The override list is the full list without Yearly, giving 4 choices
                            // instead of 5.
                            FrequencyActionCodeFull = new List<string>();
                            FrequencyActionCodeFull.Add("Yearly");
                            FrequencyActionCodeFull.Add("Monthly");
                            FrequencyActionCodeFull.Add("Twice per month");
                            FrequencyActionCodeFull.Add("Every two weeks");
                            FrequencyActionCodeFull.Add("Weekly");

                            FrequencyActionCodeOverride = new List<string>();

                            FrequencyActionCodeOverride.Add("Monthly");
                            FrequencyActionCodeOverride.Add("Twice per month");
                            FrequencyActionCodeOverride.Add("Every two weeks");
                            FrequencyActionCodeOverride.Add("Weekly");

                            AdultIncomeTypeQuestions(ctrl, StackNo, sl);
                            break;
                        case "isdeployed":
                            IsDeployed(ctrl, StackNo, sl);
                            break;
                        case "adultincomesubtypequestions":

                            // Page Order 14 to 20 maps to income sub-page 1 to 7, so Order 14
                            // gives 1 and Order 20 gives 7. Any other page leaves 0, which is
                            // still passed to the builder.
                            adultIncomeTypeCurrentPage = 0;
                            #region sub income pages
                            if (currentPage.Order == 14)
                            {
                                adultIncomeTypeCurrentPage = 1; //wages/salaries/tips
                            }
                            else if (currentPage.Order == 15)
                            {
                                adultIncomeTypeCurrentPage = 2; //irregular income
                            }
                            else if (currentPage.Order == 16)
                            {
                                adultIncomeTypeCurrentPage = 3; //self-employment income
                            }
                            else if (currentPage.Order == 17)
                            {
                                adultIncomeTypeCurrentPage = 4; //pension income
                            }
                            else if (currentPage.Order == 18)
                            {
                                adultIncomeTypeCurrentPage = 5; //DOD pay/special pay
                            }
                            else if (currentPage.Order == 19)
                            {
                                adultIncomeTypeCurrentPage = 6; //Other income - alimony/child support etc.
                            }
                            else if (currentPage.Order == 20)
                            {
                                adultIncomeTypeCurrentPage = 7; //Other  military income - basa/foka etc.
                            }
                            #endregion
                            AdultIncomeSubTypeQuestions(ctrl, StackNo, sl, adultIncomeTypeCurrentPage);
                            break;
                        case "ssn":
                            SSN(ctrl, StackNo, sl);
                            break;
                        case "sharinginformationgrid":
                            SharingInformationGrid(ctrl, StackNo, sl);
                            break;
                        case "summary":
                            Summary(ctrl, StackNo, sl);
                            break;
                    }
                    break;
                default:
                    // Any other control type is shown as a plain-text label. It prefers the merged
                    // Value and falls back to Label only when Value is null, so an empty Value
                    // still wins.
                    var children = sl.Children;
                    Label newLabel = new Label();
                    newLabel.Text = ctrl.Value != null ? ctrl.Value : ctrl.Label;
                    newLabel.VerticalTextAlignment = TextAlignment.Center;
                    newLabel.HorizontalOptions = LayoutOptions.Start;
                    newLabel.LineBreakMode = LineBreakMode.WordWrap;
                    newLabel.TextType = TextType.Text;
                    newLabel.Style = (Style)Application.Current.Resources["minorLabelHTML"];
                    newLabel.Padding = new Thickness(0, 0, 0, 0);
                    newLabel.IsVisible = true;
                    children.Add(newLabel);
                    break;
            }

            // PageControlCounter rises once per rendered control, whatever its type.
            PageControlCounter++;

            // Only a stack created above is attached here, after its children exist; the ClassId
            // check keeps an existing stack from being added a second time.
            if (!formStack.Children.Where(o => o.ClassId == "Stack" + StackNo.ToString()).Any())
                formStack.Children.Add(sl);
        }

        /// <summary>
        /// Fills the shared Globals.MultiSelectComboData before opening CommonMultiSelectCombo
        /// modally, and the handler in SubscribePreviousChildAdultPopupWindow reads the same object
        /// back. IsChild picks the previous children list and wording; false picks the previous
        /// adults.
        /// </summary>
        private void DisplayPreiousChildPopup(bool IsChild = true)
        {
            // Both popup flags are set whichever list is being shown.
            application.displayPreviousChildPopup = true;
            application.displayPreviousAdultPopup = true;

            Globals.MultiSelectComboData = new MultiSelectComboOptions();
            Globals.MultiSelectComboData.items = new List<LookUpData>();
            Globals.MultiSelectComboData.CancelButtonText = "Cancel";
            Globals.MultiSelectComboData.RedirectedFrom = IsChild ? "FRMAPreviousChild" : "FRMAPreviousAdult";
            Globals.MultiSelectComboData.HeaderText = IsChild? "Additional Children": "Additional Adult";
            // The child wording is the default and is replaced just below for adults.
            Globals.MultiSelectComboData.pageText = "On your previous submission this year, the following additional children were listed as living with you.\n\nPlease check the box next to the names of any who still live in your household.";

            if (!IsChild)
            {
                Globals.MultiSelectComboData.pageText = "On your previous submission this year, the following adults were listed as living with you.\n\nPlease check the box next to the names of any who still live in your household.";
            }
                Globals.MultiSelectComboData.BlankFieldText = "";
            Globals.MultiSelectComboData.HideSelectAll = true;
            Globals.MultiSelectComboData.HideClearAll = true;
            // counter starts at 1 and is written both to each person's tempId and to the item Id,
            // so item Id "2" leads back to the second person in the list.
            int counter = 1;

            if (IsChild)
            {
                foreach (var item in previousChilds)
                {
                    var suffix = "";
                    // The suffix description comes from Globals.SuffixList, matching SuffixID as a
                    // string. With no SuffixID or no match it stays empty, which leaves a trailing
                    // space on FullName, as in "First Last ".
                    if (Globals.SuffixList.Where(o => item.SuffixID.HasValue && o.Id == item.SuffixID.ToString()).Any())
                        suffix = Globals.SuffixList.Where(o => item.SuffixID.HasValue && o.Id == item.SuffixID.ToString()).FirstOrDefault().CodeDescription;
                    item.FullName = item.FirstName + " " + (string.IsNullOrEmpty(item.MiddleName) ? "" : item.MiddleName + " ") + item.LastName + " " + suffix;

                    item.tempId = counter;
                    // Default false means no one starts checked. Code holds the first name and
                    // CodeDescription the displayed full name.
                    Globals.MultiSelectComboData.items.Add(new LookUpData() { Id = counter.ToString(), Code = item.FirstName, CodeDescription = item.FullName, Default = false, Sequence = 0 });
                    counter++;
                }
            } else
            {
                // Same steps as the child branch, run over previousAdult with a fresh counter.
                foreach (var item in previousAdult)
                {
                    var suffix = "";
                    if (Globals.SuffixList.Where(o => item.SuffixID.HasValue && o.Id == item.SuffixID.ToString()).Any())
                        suffix = Globals.SuffixList.Where(o => item.SuffixID.HasValue && o.Id == item.SuffixID.ToString()).FirstOrDefault().CodeDescription;
                    item.FullName = item.FirstName + " " + (string.IsNullOrEmpty(item.MiddleName) ? "" : item.MiddleName + " ") + item.LastName + " " + suffix;

                    item.tempId = counter;
                    Globals.MultiSelectComboData.items.Add(new LookUpData() { Id = counter.ToString(), Code = item.FirstName, CodeDescription = item.FullName, Default = false, Sequence = 0 });
                    counter++;
                }                
            }

            // The page is marked dirty as soon as the popup opens. The modal push is not awaited,
            // so this method returns before any choice is made.
            IsDirty = true;
            Navigation.PushModalAsync(new CommonMultiSelectCombo());
        }

        /// <summary>
        /// The handler unsubscribes itself before doing anything else, so it applies a single popup
        /// completion. This method must be called again before each popup whose result should be
        /// applied.
        /// </summary>
        private void SubscribePreviousChildAdultPopupWindow()
        {
            MessagingCenter.Subscribe<CommonMultiSelectCombo>(this, "MULTICOMBOCOMPLETE".ToString(), (sender) => {
                MessagingCenter.Unsubscribe<CommonMultiSelectCombo>(this, "MULTICOMBOCOMPLETE".ToString());

                if (Globals.MultiSelectComboData != null)
                {
                    // Items whose Default is true are treated as the checked ones, and each is
                    // matched back to a person by comparing its Id with tempId as strings.
                    foreach (LookUpData oldKid in Globals.MultiSelectComboData.items.Where(o => o.Default))
                    {                     
                        // The current page decides the target: Order 9 adds children, Order 12
                        // adds adults, and any other page applies nothing.
                        if (currentPage.Order == 9)
                        {
                            if (previousChilds.Where(o => o.tempId.ToString() == oldKid.Id.ToString()).Any())
                            {
                                var oldStudent = previousChilds.Where(o => o.tempId.ToString() == oldKid.Id.ToString()).FirstOrDefault();

                                // The copy gets a fresh temporary ID and the current application
                                // ID. It carries over only the name and suffix, gets empty program
                                // and income lists, and is marked neither foster nor student.
                                application.Children.Add(new FreeReducedMealAppChild()
                                {
                                    ID = Globals.getTempID(),
                                    AppID = application.ID,
                                    FirstName = oldStudent.FirstName,
                                    LastName = oldStudent.LastName,
                                    MiddleName = oldStudent.MiddleName,
                                    SuffixID = oldStudent.SuffixID,
                                    IsFosterChild = false,
                                    Programs = new List<FreeReducedMealAppChildProgram>(),
                                    Income = new List<FreeReducedMealAppChildIncome>(),
                                    IsStudent = false,
                                });

                            }
                        }
                        else if (currentPage.Order == 12)
                        {
                            if (previousAdult.Where(o => o.tempId.ToString() == oldKid.Id.ToString()).Any())
                            {
                                var oldAdult = previousAdult.Where(o => o.tempId.ToString() == oldKid.Id.ToString()).FirstOrDefault();

                                // Unlike the child copy, the adult copy also keeps PeopleID.
                                application.Adults.Add(new FreeReducedMealAppAdult()
                                {
                                    ID = Globals.getTempID(),
                                    AppID = application.ID,
                                    FirstName = oldAdult.FirstName,
                                    LastName = oldAdult.LastName,
                                    MiddleName = oldAdult.MiddleName,
                                    SuffixID = oldAdult.SuffixID,
                                    PeopleID = oldAdult.PeopleID
                                });
                            }
                        }
                    }
                }

            }, null);
        }

    }
}
