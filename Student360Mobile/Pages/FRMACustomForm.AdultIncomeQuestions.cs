/*
 * Builds the yes/no income questions for the current adult on a custom form page, adding controls
 * to a parent stack. AdultIncomeTypeQuestions asks one question per income type. Its answers add
 * or remove the type's ID in the adult's IncomeTypeIds on the shared application object and pass
 * each answer to AddIncomeSelected. AdultIncomeSubTypeQuestions asks about each subtype of one
 * income type. A Yes opens a grid of income sources filled by AddAdultIncomeSource, while both
 * answers record an IncomeSelected entry in incomeSelectedList. Every click sets IsDirty, and the
 * starting state of each pair comes from saved IDs, from pageHasBeenCompleted or from existing
 * list entries.
 */
using Student360Mobile.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using System.Linq;
using Plugin.Settings;
using Student360Mobile.Enumerations;
using Student360Mobile.Helpers;

namespace Student360Mobile.Pages
{
    public partial class FRMACustomForm : ContentPage
    {
        #region Adult Income Question Functions
        /// <summary>
        /// Adds nothing when adultIncomeType is null or empty. ctrl.Id becomes the label's ClassId,
        /// and StackNo is not read here.
        /// </summary>
        private void AdultIncomeTypeQuestions(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            if (adultIncomeType != null && adultIncomeType.Any())
            {
                foreach (var question in adultIncomeType)
                {
                    // The "<<Adult Name>>" token becomes first, optional middle and last name.
                    // First "Ann", empty middle and last "Lee" give "Ann Lee"; middle "B" gives
                    // "Ann B Lee".
                    var labelText = question.Question.Replace("<<Adult Name>>", currentAdult.FirstName + " " + (string.IsNullOrEmpty(currentAdult.MiddleName) ? "" : currentAdult.MiddleName + " ") + currentAdult.LastName);

                    // The label uses the HTML text type, so markup in the question text is
                    // rendered rather than shown.
                    Label labelName = new Label
                    {
                        ClassId = ctrl.Id.ToString(),
                        Text = labelText,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        Style = (Style)Xamarin.Forms.Application.Current.Resources["minorLabelHTML"],
                        Padding = new Thickness(5, 30, 0, 0),
                        TextType = TextType.Html,
                    };
                    ParentStack.Children.Add(labelName);

                    StackLayout stackNo = new StackLayout
                    { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.StartAndExpand, };

                    Button yesButton = new Button { Margin = new Thickness(10, 0, 0, 0), Text = "Yes", CornerRadius = 3, Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButton"] };
                    Button noButton = new Button { Margin = new Thickness(10, 0, 0, 0), Text = "No", CornerRadius = 3, Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButton"] };
                    // Yes swaps the chip styles and creates IncomeTypeIds when it is null. It adds
                    // the question ID only if it is absent, so repeated taps leave a single entry.
                    // It expects currentAdult's ID to be present in application.Adults.
                    yesButton.Clicked += (sender, e) =>
                    {
                        IsDirty = true;
                        yesButton.Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButtonSelected"];
                        noButton.Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButton"];

                        if (application.Adults.Where(o => o.ID == currentAdult.ID).FirstOrDefault().IncomeTypeIds == null)
                        {
                            application.Adults.Where(o => o.ID == currentAdult.ID).FirstOrDefault().IncomeTypeIds = new List<int>();
                        }

                        if (!application.Adults.Where(o => o.ID == currentAdult.ID).FirstOrDefault().IncomeTypeIds.Contains(question.ID))
                        {
                            application.Adults.Where(o => o.ID == currentAdult.ID).FirstOrDefault().IncomeTypeIds.Add(question.ID);
                        }

                        AddIncomeSelected(0, null, currentAdult.ID, question.ID, null);
                    };
                    // No removes the question ID only when the list exists and holds it.
                    // AddIncomeSelected is called whether or not anything was removed.
                    noButton.Clicked += (sender, e) =>
                    {
                        IsDirty = true;
                        noButton.Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButtonSelected"];
                        yesButton.Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButton"];

                        if (application.Adults.Where(o => o.ID == currentAdult.ID).FirstOrDefault().IncomeTypeIds != null &&
                            application.Adults.Where(o => o.ID == currentAdult.ID).FirstOrDefault().IncomeTypeIds.Contains(question.ID))
                        {
                            application.Adults.Where(o => o.ID == currentAdult.ID).FirstOrDefault().IncomeTypeIds.Remove(question.ID);
                        }

                        AddIncomeSelected(0, null, currentAdult.ID, question.ID, null);
                    };

                    // Starting state has four cases. A saved ID shows Yes. Otherwise a completed
                    // page for this adult shows No. Otherwise other saved types, without this one,
                    // also show No. Otherwise neither chip is selected. AddIncomeSelected is
                    // called only in the three preselected cases.
                    if (application.Adults.Any(o => o.ID == currentAdult.ID && o.IncomeTypeIds != null && o.IncomeTypeIds.Contains(question.ID)))
                    {
                        yesButton.Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButtonSelected"];
                        noButton.Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButton"];
                        AddIncomeSelected(0, null, currentAdult.ID, question.ID, null);
                    }
                    else if (pageHasBeenCompleted(null, currentAdult))
                    {
                        yesButton.Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButton"];
                        noButton.Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButtonSelected"];
                        AddIncomeSelected(0, null, currentAdult.ID, question.ID, null);
                    }
                    else if (application.Adults.Any(o => o.ID == currentAdult.ID && o.IncomeTypeIds != null && o.IncomeTypeIds.Any() && !o.IncomeTypeIds.Contains(question.ID)))
                    {
                        yesButton.Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButton"];
                        noButton.Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButtonSelected"];
                        
                        AddIncomeSelected(0, null, currentAdult.ID, question.ID, null);
                    }

                    // The Yes and No chips sit side by side in their own horizontal row below the
                    // question label.
                    stackNo.Children.Add(yesButton);
                    stackNo.Children.Add(noButton);
                    ParentStack.Children.Add(stackNo);
                }
            }
        }
        #endregion
        #region Adult Income Subtype Question Functions
        /// <summary>
        /// Only subtypes with a null IncomeSubTypeDeleted are shown. If every subtype of incomeType
        /// is deleted, the guard passes but the loop adds nothing.
        /// </summary>
        private void AdultIncomeSubTypeQuestions(EFormControl ctrl, int StackNo, StackLayout ParentStack, int incomeType)
        {
            if (adultIncomeSubTypes != null && adultIncomeSubTypes.Any(o => o.IncomeTypeId == incomeType))
            {
                var qList = adultIncomeSubTypes.Where(o => o.IncomeTypeId == incomeType && o.IncomeSubTypeDeleted == null);
                foreach (var question in qList)
                {
                    // The grid holds the income sources for this subtype and the stack holds its
                    // add button. The Yes and No handlers show and hide both of them together.
                    Grid incomeSourceGrid = GetBlankGrid(130, 130);
                    incomeSourceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                    incomeSourceGrid.ClassId = ctrl.Id.ToString();
                    incomeSourceGrid.Margin = new Thickness(15, 10, 0, 10);
                    incomeSourceGrid.RowSpacing = 1;

                    StackLayout AddIncomeButtonStack = new StackLayout { WidthRequest = 250, HorizontalOptions = LayoutOptions.Start, Margin = new Thickness(15, 5, 0, 10) };

                    var labelText = question.Name.Replace("<<Adult Name>>", currentAdult.FirstName + " " + (string.IsNullOrEmpty(currentAdult.MiddleName) ? "" : currentAdult.MiddleName + " ") + currentAdult.LastName);

                    Label labelName = new Label
                    {
                        ClassId = ctrl.Id.ToString(),
                        Text = labelText,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        Style = (Style)Xamarin.Forms.Application.Current.Resources["minorLabelHTML"],
                        Padding = new Thickness(5, 30, 0, 0),
                        TextType = TextType.Html,
                    };
                    ParentStack.Children.Add(labelName);

                    // Only subtype 1 of income type 1 listens for AdultMilitaryDeployed. The
                    // message hides its sources and removes the matching selections for
                    // currentAdult, matched by question and adult ID only. Building questions for
                    // any other income type drops this page's subscription.
                    if (incomeType == 1 && question.ID == 1)
                    {
                        MessagingCenter.Subscribe<object, object>(this, EventMessage.AdultMilitaryDeployed, (obj, arg) =>
                        {
                            incomeSourceGrid.IsVisible = false;
                            AddIncomeButtonStack.IsVisible = false;

                            if (incomeSelectedList != null && incomeSelectedList.Any(o => o.QuestionId == question.ID && o.AdultId == currentAdult.ID))
                            {
                                incomeSelectedList.RemoveAll(o => o.QuestionId == question.ID && o.AdultId == currentAdult.ID);
                            }
                        });
                    }
                    else if (incomeType != 1)
                    {
                        MessagingCenter.Unsubscribe<object, object>(this, EventMessage.AdultMilitaryDeployed);
                    }

                    StackLayout stackNo = new StackLayout
                    { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.StartAndExpand, };

                    Button yesButton = new Button { Margin = new Thickness(10, 0, 0, 0), Text = "Yes", CornerRadius = 3, Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButton"] };
                    Button noButton = new Button { Margin = new Thickness(10, 0, 0, 0), Text = "No", CornerRadius = 3, Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButton"] };
                    // Yes finds or creates the IncomeSelected entry for this type, question and
                    // adult, and marks it Dirty. A new entry is created only when currentAdult is
                    // in application.Adults. It then shows the source area and fills it through
                    // AddAdultIncomeSource. incomeSelectedList must not be null here.
                    yesButton.Clicked += (sender, e) =>
                    {
                        IsDirty = true;
                        var incomes = incomeSelectedList.FirstOrDefault(o => o.IncomeTypeId == incomeType && o.QuestionId == question.ID && o.AdultId == currentAdult.ID);
                        if (incomes == null && application.Adults.Any(o => o.ID == currentAdult.ID))
                        {
                            incomes = new IncomeSelected
                            {
                                AdultId = currentAdult.ID,
                                IncomeTypeId = incomeType,
                                QuestionId = question.ID,
                            };
                            incomeSelectedList.Add(incomes);
                        }
                        if (incomes != null)
                        {
                            incomes.Dirty = true;
                        }

                        yesButton.Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButtonSelected"];
                        noButton.Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButton"];
                        incomeSourceGrid.IsVisible = true;
                        AddIncomeButtonStack.IsVisible = true;
                        AddAdultIncomeSource(currentAdult.ID, incomeType, question.ID, incomeSourceGrid, false, AddIncomeButtonStack);
                    };
                    // No records and dirties an entry in the same way, so a No answer is kept too.
                    // It only hides the source area and leaves the sources in the grid untouched.
                    noButton.Clicked += (sender, e) =>
                    {
                        IsDirty = true;
                        var incomes = incomeSelectedList.FirstOrDefault(o => o.IncomeTypeId == incomeType && o.QuestionId == question.ID && o.AdultId == currentAdult.ID);
                        if (incomes == null && application.Adults.Any(o => o.ID == currentAdult.ID))
                        {
                            incomes = new IncomeSelected
                            {
                                AdultId = currentAdult.ID,
                                IncomeTypeId = incomeType,
                                QuestionId = question.ID,
                            };
                            incomeSelectedList.Add(incomes);
                        }
                        if (incomes != null)
                        {
                            incomes.Dirty = true;
                        }

                        yesButton.Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButton"];
                        noButton.Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButtonSelected"];
                        incomeSourceGrid.IsVisible = false;
                        AddIncomeButtonStack.IsVisible = false;
                    };

                    // A saved subtype ID shows Yes and loads its sources. A saved application (ID
                    // > 0) with a completed page shows No and records it. An existing list entry
                    // also shows No. Otherwise nothing is selected and the source area stays
                    // hidden.
                    if (application.Adults.Any(o => o.ID == currentAdult.ID && o.IncomeSubTypeIds != null && o.IncomeSubTypeIds.Contains(question.ID)))
                    {
                        yesButton.Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButtonSelected"];
                        noButton.Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButton"];
                        incomeSourceGrid.IsVisible = true;
                        AddIncomeButtonStack.IsVisible = true;
                        AddAdultIncomeSource(currentAdult.ID, incomeType, question.ID, incomeSourceGrid, false, AddIncomeButtonStack);
                    }
                    else if (application.ID > 0 && pageHasBeenCompleted(null, currentAdult))
                    {
                        yesButton.Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButton"];
                        noButton.Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButtonSelected"];
                        incomeSourceGrid.IsVisible = false;
                        AddIncomeButtonStack.IsVisible = false;
                        AddIncomeSelected(0, null, currentAdult.ID, incomeType, question.ID);
                    }
                    else if (incomeSelectedList != null && incomeSelectedList.Any(o => o.IncomeTypeId == incomeType && o.QuestionId == question.ID && o.AdultId == currentAdult.ID))
                    {
                        yesButton.Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButton"];
                        noButton.Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButtonSelected"];
                        incomeSourceGrid.IsVisible = false;
                        AddIncomeButtonStack.IsVisible = false;
                        AddIncomeSelected(0, null, currentAdult.ID, incomeType, question.ID);
                    }
                    else
                    {
                        incomeSourceGrid.IsVisible = false;
                        AddIncomeButtonStack.IsVisible = false;
                    }

                    // Each subtype adds, in order, its label, the chip row, the source grid and
                    // the add-button stack to the parent.
                    stackNo.Children.Add(yesButton);
                    stackNo.Children.Add(noButton);
                    ParentStack.Children.Add(stackNo);
                    ParentStack.Children.Add(incomeSourceGrid);
                    ParentStack.Children.Add(AddIncomeButtonStack);
                }
            }
        }
        #endregion
    }
}
