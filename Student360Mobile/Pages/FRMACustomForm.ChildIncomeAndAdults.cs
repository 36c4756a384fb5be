using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Student360Mobile.CustomControls;
using Student360Mobile.Enumerations;
using Student360Mobile.Helpers;
using Student360Mobile.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public partial class FRMACustomForm : ContentPage
    {
        private void ChildIncomeQuestions(Models.EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            if (childIncomeType != null && childIncomeType.Any())
            {
                if (FrequencyActionCodeFull == null || !FrequencyActionCodeFull.Any())
                {
                    FrequencyActionCodeFull = new List<string>();
                    FrequencyActionCodeFull.Add("Yearly");
                    FrequencyActionCodeFull.Add("Monthly");
                    FrequencyActionCodeFull.Add("Twice per month");
                    FrequencyActionCodeFull.Add("Every two weeks");
                    FrequencyActionCodeFull.Add("Weekly");
                    FrequencyActionCodeFull.Add("Hourly");
                }

                if (FrequencyActionCodeOverride == null || !FrequencyActionCodeOverride.Any())
                {
                    FrequencyActionCodeOverride = new List<string>();
                    FrequencyActionCodeOverride.Add("Monthly");
                    FrequencyActionCodeOverride.Add("Twice per month");
                    FrequencyActionCodeOverride.Add("Every two weeks");
                    FrequencyActionCodeOverride.Add("Weekly");
                }

                foreach (FreeReducedMealAppChildIncomeType question in childIncomeType)
                {
                    Grid incomeSourceGrid = GetBlankGrid(130, 130);
                    incomeSourceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                    incomeSourceGrid.ClassId = (ctrl.Id).ToString();
                    incomeSourceGrid.Margin = new Thickness(15, 10, 0, 10);
                    incomeSourceGrid.RowSpacing = 1;

                    StackLayout AddIncomeButtonStack = new StackLayout { WidthRequest = 250, HorizontalOptions = LayoutOptions.Start, Margin = new Thickness(15, 5, 0, 10) };

                    Label label = new Label {
                        ClassId = ctrl.Id.ToString(),
                        Text = question.Name,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        Style = (Style)Application.Current.Resources["minorLabelHTML"],
                        Padding = new Thickness(5, 30, 0, 0),
                        TextType = TextType.Html
                    };
                    ParentStack.Children.Add(label);

                    StackLayout buttonStack = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.StartAndExpand };

                    Button yesButton = new Button { Margin = new Thickness(10, 0, 0, 0), Text = "Yes", CornerRadius = 3, Style = (Style)Application.Current.Resources["chipButton"] };
                    Button noButton = new Button { Margin = new Thickness(10, 0, 0, 0), Text = "No", CornerRadius = 3, Style = (Style)Application.Current.Resources["chipButton"] };

                    yesButton.Clicked += (sender, evt) =>
                    {
#if FRMA_OTHER_VERSION // per-control auto-save of another version of this page; this form keeps the whole application and saves it on Save/Submit
                        this.SaveDataAndLogAnalytics(false, FRMAProcess.ChildIncomeQuestions, CurrentValidationGroup);

                        if (BypassAutoSave == false)
                        {
                            #region SaveControlData
                            Controls addControlsButton = this.FindControlsByClassID(ctrl.Id);
                            int addgridRow = addControlsButton.GridRow;
                            Grid CtrlsGrid = this.FindControlsGridByClassID(this.FRMACustomFormGrid, ctrl.SectionId);
                            // show the add button minus indent above control exists
                            if (addgridRow > 0)
                            {
                                // get details from above
                                int CtrlIDabove = (int)CtrlsGrid.Children.OfType<Grid>().ElementAt((int)(addgridRow - 1)).Children[0].ClassId.ConvertToInt();
                                if (CtrlIDabove == 0)
                                {
                                    // in case there is a special control that has not yet been built into the form
                                    CtrlIDabove = (int)CtrlsGrid.Children.OfType<Grid>().ElementAt((int)(addgridRow - 1))._Children()[2].ClassId.ConvertToInt();
                                }
                                Controls ctrlAbove = this.FindControlsByClassID(CtrlIDabove);
                                if (ctrlAbove != null)
                                {
                                    this.SaveControlData(ctrl, false, true, (int)ctrlAbove.GridRow, (int)ctrlAbove.Indent);
                                }
                            }
                            else
                            {
                                this.SaveControlData(ctrl, false);
                            }
                            #endregion
                        }
#endif

                        // Reset Buttons;
                        yesButton.Style = (Style)Application.Current.Resources["chipButtonSelected"];
                        noButton.Style = (Style)Application.Current.Resources["chipButton"];
                        incomeSourceGrid.IsVisible = true;
                        AddIncomeButtonStack.IsVisible = true;

                        AddIncomeSource(currentChild.ID, question.ID, incomeSourceGrid, false, AddIncomeButtonStack);
                    };

                    noButton.Clicked += (sender, evt) =>
                    {
#if FRMA_OTHER_VERSION
                        this.SaveDataAndLogAnalytics(false, FRMAProcess.ChildIncomeQuestions, CurrentValidationGroup);

                        if (BypassAutoSave == false)
                        {
                            #region SaveControlData
                            Controls addControlsButton = this.FindControlsByClassID(ctrl.Id);
                            int addgridRow = addControlsButton.GridRow;
                            Grid CtrlsGrid = this.FindControlsGridByClassID(this.FRMACustomFormGrid, ctrl.SectionId);
                            // show the add button minus indent above control exists
                            if (addgridRow > 0)
                            {
                                // get details from above
                                int CtrlIDabove = (int)CtrlsGrid.Children.OfType<Grid>().ElementAt((int)(addgridRow - 1)).Children[0].ClassId.ConvertToInt();
                                if (CtrlIDabove == 0)
                                {
                                    // in case there is a special control that has not yet been built into the form
                                    CtrlIDabove = (int)CtrlsGrid.Children.OfType<Grid>().ElementAt((int)(addgridRow - 1))._Children()[2].ClassId.ConvertToInt();
                                }
                                Controls ctrlAbove = this.FindControlsByClassID(CtrlIDabove);
                                if (ctrlAbove != null)
                                {
                                    this.SaveControlData(ctrl, false, true, (int)ctrlAbove.GridRow, (int)ctrlAbove.Indent);
                                }
                            }
                            else
                            {
                                this.SaveControlData(ctrl, false);
                            }
                            #endregion
                        }
#endif

                        // Reset Buttons;
                        yesButton.Style = (Style)Application.Current.Resources["chipButton"];
                        noButton.Style = (Style)Application.Current.Resources["chipButtonSelected"];
                        incomeSourceGrid.IsVisible = false;
                        AddIncomeButtonStack.IsVisible = false;
                        AddIncomeSelected(question.ID, currentChild.ID);
                    };

                    if (application.Children.Any(c => c.ID == currentChild.ID && c.Income != null && c.Income.Any(i => i.ChildIncomeTypeID == question.ID)))
                    {
                        // Set Buttons;
                        yesButton.Style = (Style)Application.Current.Resources["chipButtonSelected"];
                        noButton.Style = (Style)Application.Current.Resources["chipButton"];

                        incomeSourceGrid.IsVisible = true;
                        AddIncomeButtonStack.IsVisible = true;
                        AddIncomeSource(currentChild.ID, question.ID, incomeSourceGrid, false, AddIncomeButtonStack);

                    }
                    else if (application.ID > 0 && pageHasBeenCompleted(currentChild))
                    {

                        // Set Buttons;
                        yesButton.Style = (Style)Application.Current.Resources["chipButton"];
                        noButton.Style = (Style)Application.Current.Resources["chipButtonSelected"];

                        incomeSourceGrid.IsVisible = false;
                        AddIncomeButtonStack.IsVisible = false;

                        AddIncomeSelected(question.ID, currentChild.ID);
                    }
                    else if (incomeSelectedList != null && incomeSelectedList.Any(i => i.ControlItemID == question.ID))
                    {
                        // Set Buttons;
                        yesButton.Style = (Style)Application.Current.Resources["chipButton"];
                        noButton.Style = (Style)Application.Current.Resources["chipButtonSelected"];

                        incomeSourceGrid.IsVisible = false;
                        AddIncomeButtonStack.IsVisible = false;

                        AddIncomeSelected(question.ID, currentChild.ID);
                    }
                    else
                    {
                        incomeSourceGrid.IsVisible = false;
                        AddIncomeButtonStack.IsVisible = false;
                    }

                    buttonStack.Children.Add(yesButton);
                    buttonStack.Children.Add(noButton);

                    ParentStack.Children.Add(buttonStack);
                    ParentStack.Children.Add(incomeSourceGrid);
                    ParentStack.Children.Add(AddIncomeButtonStack);
                }
            }
        }

        private void KnownAdults(Models.EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            if (householdDetails != null && householdDetails.Any())
            {
                if(application.Adults == null)
                {
                    application.Adults = new List<FreeReducedMealAppAdult>();
                }

                Grid childGrid = GetBlankGrid(GridLength.Star, GridLength.Auto);
                childGrid.ClassId = (ctrl.Id).ToString();
                childGrid.Margin = new Thickness(ctrl.Indent??default(int), 10, 0, 10);
                int childGridRow = 0;

                foreach (var adult in householdDetails)
                {
                    Label labelName = new Label
                    {
                        ClassId = ctrl.Id.ToString(),
                        Text = adult.FirstName + " " + (string.IsNullOrEmpty(adult.MiddleName) ? "" : adult.MiddleName + " ") + adult.LastName,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        Style = (Style)Application.Current.Resources["minorLabelHTML"],
                        Padding = new Thickness(50, 0, 0, 0)
                    };
                    childGrid.Children.Add(labelName, 0, childGridRow);
                    childGridRow += 1;
                    childGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                }

                ParentStack.Children.Add(childGrid);
            }
        }

        private void OtherAdults(Models.EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            if(application.Adults != null)
            {
                if (application.Adults.Where(o => (!o.PeopleID.HasValue || o.PeopleID < 0)).Any())
                {
                    var childGrid = GetBlankGrid(GridLength.Star, GridLength.Star);
                    childGrid.ClassId = (ctrl.Id).ToString();
                    childGrid.Margin = new Thickness(ctrl.Indent??default(int), 10, 0, 10);
                    Label labelHeader = new Label
                    {
                        ClassId = ctrl.Id.ToString(),
                        Text = "and these adults",
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        Style = (Style)Application.Current.Resources["majorLabel"],
                        Padding = new Thickness(0, 0, 0, 0)
                    };

                    ParentStack.Children.Add(labelHeader);

                    int childGridRow = 0;
                    foreach (var adult in application.Adults.Where(o => (!o.PeopleID.HasValue || o.PeopleID < 0)))
                    {
                        string SuffixName = "";

                        if (Globals.SuffixList.Where(i => adult.SuffixID.HasValue && i.Id == adult.SuffixID.ToString()).Any())
                        {
                            SuffixName = Globals.SuffixList.Where(i => adult.SuffixID.HasValue && i.Id == adult.SuffixID.ToString()).FirstOrDefault().CodeDescription;
                        }

                        Label labelName = new Label
                        {
                            ClassId = ctrl.Id.ToString(),
                            Text = adult.FirstName + " " + (string.IsNullOrEmpty(adult.MiddleName) ? "" : adult.MiddleName + " ") + adult.LastName + " " + SuffixName,
                            VerticalTextAlignment = TextAlignment.Center,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            Style = (Style)Application.Current.Resources["minorLabelHTML"],
                            Padding = new Thickness(50, 0, 0, 0)
                        };
                        childGrid.Children.Add(labelName, 0, childGridRow);

                        var DeleteButton = new UnderlineableLabel
                        {
                            ClassId = ctrl.Id.ToString(),
                            Text = "Delete",
                            Underlined = true,
                            VerticalTextAlignment = TextAlignment.Center,
                            HorizontalOptions = LayoutOptions.Start,
                            Style = (Style)Application.Current.Resources["minorLabelHTML"],
                            Padding = new Thickness(10, 0, 0, 0),
                            TextColor = Color.Blue
                        };
                        var gestureRecognizer = new TapGestureRecognizer();
                        gestureRecognizer.Tapped += (sender, args) =>
                        {
                            // handle the tap
                            Console.WriteLine("Tap recognized!");

                            MessagingCenter.Send<Forms9Patch.Button>(
                                new Forms9Patch.Button
                                {
                                    StyleId = "AddMoreSchoolStudents"
                                }
                            , "Clicked");
                            childGrid.Children.Remove(labelName);
                            childGrid.Children.Remove(DeleteButton); 
                            application.Adults.Remove(adult);
                            application.ID = application.ID;
                            IsDirty = true;
                        };
                        DeleteButton.GestureRecognizers.Add(gestureRecognizer);
                        childGrid.Children.Add(DeleteButton, 1, childGridRow);

                        childGridRow += 1;
                        childGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    }

                    ParentStack.Children.Add(childGrid);
                }
            }
        }
    }
}
