/*
 * Builds the household summary and income-choice controls of the meal application form from the
 * in-memory application object. ProceedOrSubmit stores in application.continueOrSubmit whether the
 * user goes on to the income questions or submits now. AllStudents and NonStudentChildren list
 * children as name rows in a two-column grid, with a Delete link only on non-students.
 * ChildHasIncomeList asks a Yes/No income question for each child and stores the answer in
 * HasIncome. The handlers write straight into application and set IsDirty, and the Yes/No chips
 * show the current choice only by swapping the chipButton and chipButtonSelected styles.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using Student360Mobile.CustomControls;
using Student360Mobile.Helpers;
using Student360Mobile.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    public partial class FRMACustomForm : ContentPage
    {
        /// <summary>
        /// Draws a bold prompt and two radio choices, Continue and Submit, which share ctrl.Id as
        /// their group name so that checking one unchecks the other.
        /// </summary>
        private void ProceedOrSubmit(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            Utilities.DebugTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name);

            // Left padding comes from the control's indent, or 0 when it is unset.
            var label = new UnderlineableLabel() { Text = "Do you want to:", FontAttributes = FontAttributes.Bold, ClassId = ctrl.Id.ToString(), VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Start, LineBreakMode = LineBreakMode.WordWrap, TextType = TextType.Text, Style = (Style)Application.Current.Resources["minorLabelHTML"], Padding = new Thickness((double)ctrl.Indent.GetValueOrDefault(), PaddingTopDefault, 0, 0) };
            ParentStack.Children.Add(label);

            var stackContiue = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = 0, Spacing = 0 };
            var stackSubmit = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = 0, Spacing = 0 };
            // Both radio buttons are disabled in ReadMode, which also blocks reaching their
            // CheckedChanged handlers through a direct check.
            RadioButton rbt1 = new RadioButton
            {
                ClassId = ctrl.Id.ToString(),
                IsEnabled = !ReadMode,
                GroupName = ctrl.Id.ToString(),
                BorderColor = Color.Black,
                TextColor = Color.Black,
                BackgroundColor = Color.Transparent
            };
            RadioButton rbt2 = new RadioButton
            {
                ClassId = ctrl.Id.ToString(),
                IsEnabled = !ReadMode,
                GroupName = ctrl.Id.ToString(),
                BorderColor = Color.Black,
                TextColor = Color.Black,
                BackgroundColor = Color.Transparent
            };
            rbt1.Value = "Continue";
            rbt2.Value = "Submit";
            // The starting state comes from application.continueOrSubmit, compared
            // case-insensitively; "SUBMIT" checks only rbt2, and an empty or unrecognised value
            // leaves both unchecked.
            rbt1.IsChecked = !string.IsNullOrEmpty(application.continueOrSubmit) && application.continueOrSubmit.ToLower() == "continue";
            rbt2.IsChecked = !string.IsNullOrEmpty(application.continueOrSubmit) && application.continueOrSubmit.ToLower() == "submit";

            // CheckedChanged also fires for the button being unchecked; returning on a false value
            // means only the newly checked button writes continueOrSubmit.
            rbt1.CheckedChanged += (s, e) =>
            {
                if (!e.Value) return;
                application.continueOrSubmit = "Continue";
                IsDirty = true;
            };
            rbt2.CheckedChanged += (s, e) =>
            {
                if (!e.Value) return;
                application.continueOrSubmit = "Submit";
                IsDirty = true;
            };

            stackContiue.Children.Add(rbt1);
            stackSubmit.Children.Add(rbt2);


            stackContiue.Children.Add(new Label { ClassId = ctrl.Id.ToString(), Text = "Provide income information now", VerticalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.WordWrap, Style = (Style)Application.Current.Resources["minorLabelHTML"], Padding = new Thickness(0, 0, 0, 0) });
            TapGestureRecognizer tapTodoContinue = new TapGestureRecognizer();
            // The row tap sets IsDirty even when the choice does not change.
            tapTodoContinue.Tapped += (s, e) =>
            {
                IsDirty = true;
                // This expression always gives true: unchecked becomes checked and checked stays
                // checked, so a tap can select the option but never clear it. Checking it then
                // runs rbt1's CheckedChanged handler, which stores "Continue".
                rbt1.IsChecked = rbt1.IsChecked ? rbt1.IsChecked : !rbt1.IsChecked;
            };
            stackContiue.GestureRecognizers.Add(tapTodoContinue);


            stackSubmit.Children.Add(new Label { ClassId = ctrl.Id.ToString(), Text = "Submit your application without income information", VerticalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.WordWrap, Style = (Style)Application.Current.Resources["minorLabelHTML"], Padding = new Thickness(0, 0, 0, 0) });
            TapGestureRecognizer tapTodoSubmit = new TapGestureRecognizer();
            tapTodoSubmit.Tapped += (s, e) =>
            {
                IsDirty = true;
                // Works like the Continue row: the tap always ends with rbt2 checked, and its
                // handler stores "Submit".
                rbt2.IsChecked = rbt2.IsChecked ? rbt2.IsChecked : !rbt2.IsChecked;
            };
            stackSubmit.GestureRecognizers.Add(tapTodoSubmit);

            ParentStack.Children.Add(stackContiue);
            ParentStack.Children.Add(stackSubmit);
        }
        /// <summary>
        /// Lists every child with IsStudent set, one name per row in column 0; the second column
        /// stays empty and no delete action is offered.
        /// </summary>
        private void AllStudents(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            Grid gidStudentNameGrid = GetBlankGrid(GridLength.Star, GridLength.Auto);
            gidStudentNameGrid.ClassId = ctrl.Id.ToString();
            gidStudentNameGrid.Margin = new Thickness((double)ctrl.Indent.GetValueOrDefault(), 10, 0, 10);
            // i is the grid row index; GetBlankGrid already supplies one Auto row, so after n
            // students the grid holds n + 1 rows and the last one is empty.
            int i = 0;
            foreach (FreeReducedMealAppChild student in application.Children.Where(o => o.IsStudent).ToList())
            {
                string suffix = "";
                // SuffixList Ids are strings, so the nullable SuffixID is compared by its text;
                // the HasValue test stops a missing suffix from matching any entry.
                if (Globals.SuffixList.Where(o => student.SuffixID.HasValue && o.Id == student.SuffixID.ToString()).Any())
                {
                    suffix = Globals.SuffixList.Where(o => student.SuffixID.HasValue && o.Id == student.SuffixID.ToString()).FirstOrDefault().CodeDescription;
                }
                // Names are built as first, optional middle, last, then suffix; with no middle
                // name and no suffix, "Ann" and "Lee" become "Ann Lee " with a trailing space.
                Label LabelName = new Label { ClassId = ctrl.Id.ToString(), Text = student.FirstName + " " + (string.IsNullOrEmpty(student.MiddleName) ? "" : student.MiddleName + " ") + student.LastName + " " + suffix, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.StartAndExpand, Style = (Style)Application.Current.Resources["minorLabelHTML"], Padding = new Thickness(50, 0, 0, 0) };
                gidStudentNameGrid.Children.Add(LabelName, 0, i); // column, row
                i++;
                gidStudentNameGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            }
            ParentStack.Children.Add(gidStudentNameGrid);
        }
        /// <summary>
        /// Shows non-student children under an "and these children" header, each with a Delete
        /// link; nothing is added when application.Children is null or holds no non-students.
        /// </summary>
        private void NonStudentChildren(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            if (application.Children != null)
            {
                if (application.Children.Any(o => !o.IsStudent))
                {
                    // Column 0 holds the name and column 1 the Delete link, both on row i.
                    Grid childGrid = GetBlankGrid(GridLength.Star, GridLength.Star);
                    childGrid.ClassId = ctrl.Id.ToString();
                    childGrid.Margin = new Thickness((double)ctrl.Indent.GetValueOrDefault(), 10, 0, 10);
                    Label labelHeader = new Label { ClassId = ctrl.Id.ToString(), Text = "and these children", VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.StartAndExpand, FontAttributes = FontAttributes.Bold, Style = (Style)Application.Current.Resources["minorLabelHTML"], Padding = new Thickness(0, 0, 0, 0) };
                    ParentStack.Children.Add(labelHeader);
                    int i = 0;
                    foreach (FreeReducedMealAppChild student in application.Children.Where(o => !o.IsStudent).ToList())
                    {
                        string suffix = "";
                        if (Globals.SuffixList.Where(o => o.Id == student.SuffixID.ToString()).Any())
                        {
                            suffix = Globals.SuffixList.Where(o => o.Id == student.SuffixID.ToString()).FirstOrDefault().CodeDescription;
                        }
                        Label labelName = new Label { ClassId = ctrl.Id.ToString(), Text = student.FirstName + " " + (string.IsNullOrEmpty(student.MiddleName) ? "" : student.MiddleName + " ") + student.LastName + " " + suffix, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.StartAndExpand, Style = (Style)Application.Current.Resources["minorLabelHTML"], Padding = new Thickness(50, 0, 0, 0) };
                        childGrid.Children.Add(labelName, 0, i); // column, row

                        UnderlineableLabel DeleteButton = new UnderlineableLabel()
                        {
                            ClassId = ctrl.Id.ToString(),
                            Text = "Delete",
                            Underlined = true,
                            VerticalTextAlignment = TextAlignment.Center,
                            HorizontalOptions = LayoutOptions.Start,
                            Style = (Style)Application.Current.Resources["minorLabelHTML"],
                            Padding = new Thickness(10, 0, 0, 0),
                            TextColor = Color.Blue,
                        };

                        // IsDirty is set as soon as the link is tapped, whatever the answer to the
                        // dialog.
                        TapGestureRecognizer tapEdit = new TapGestureRecognizer();
                        tapEdit.Tapped += async (s, e) =>
                        {
                            IsDirty = true;
                            if (await DisplayAlert("DELETE " + student.FirstName + " " + student.LastName, "Are you sure you want to delete this record.  This cannot be undone.", "Yes", "No"))
                            {
                                // On Yes the child is removed from the model and the page is
                                // popped; this grid's rows are not removed here.
                                application.Children.Remove(student);
                                await Navigation.PopAsync();
                            }
                        };
                        DeleteButton.GestureRecognizers.Add(tapEdit);
                        childGrid.Children.Add(DeleteButton, 1, i);
                        i++;
                        childGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                    }
                    ParentStack.Children.Add(childGrid);
                }

            }
        }

        /// <summary>
        /// Asks every child in application.Children, students and non-students alike, whether they
        /// have income, and records the answer in HasIncome.
        /// </summary>
        private void ChildHasIncomeList(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            foreach (FreeReducedMealAppChild student in application.Children)
            {
                // The <B> tags bold the child's name because the label's TextType is Html.
                Label incomeQuestionLabel = new Label { ClassId = ctrl.Id.ToString(), Text = "Does <B>" + student.FirstName + " " + (string.IsNullOrEmpty(student.MiddleName) ? "" : student.MiddleName + " ") + student.LastName + "</B>  have income from any of the sources listed above or any other source?", VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.StartAndExpand, Style = (Style)Application.Current.Resources["minorLabelHTML"], Padding = new Thickness(10, 30, 0, 0), TextType = TextType.Html };
                ParentStack.Children.Add(incomeQuestionLabel);
                StackLayout yesNoButtons = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.StartAndExpand };
                Button yesButton = new Button { Margin = new Thickness(20, 0, 0, 0), Text = "Yes", CornerRadius = 3, Style = (Style)Application.Current.Resources["chipButton"] };
                Button noButton = new Button { Margin = new Thickness(20, 0, 0, 0), Text = "No", CornerRadius = 3, Style = (Style)Application.Current.Resources["chipButton"] };
                // Yes only sets HasIncome and swaps the styles; it never asks for confirmation.
                yesButton.Clicked += (bo, be) =>
                {
                    Utilities.DebugTrace("Child has Income - Yes or No", ctrl.Id.ToString() + "-" + student.Id);
                    student.HasIncome = true;
                    ((Button)bo).Style = (Style)Application.Current.Resources["chipButtonSelected"];
                    noButton.Style = (Style)Application.Current.Resources["chipButton"];
                };
                // No sets HasIncome to false at once; a warning follows only when the child
                // already has income records or the page was completed, and otherwise the change
                // is silent.
                noButton.Clicked += (bo, be) =>
                {
                    Utilities.DebugTrace("Child has Income - Yes or No", ctrl.Id.ToString() + "-" + student.Id);
                    student.HasIncome = false;
                    yesButton.Style = (Style)Application.Current.Resources["chipButton"];
                    ((Button)bo).Style = (Style)Application.Current.Resources["chipButtonSelected"];
                    if (student.FreeReducedMealAppChildrenIncomes.Any() || pageHasBeenCompleted(student))
                    {
                        // The message box stays open after Yes (CloseOnYesTapped is false) and
                        // ignores taps on the background, so the user has to pick an answer.
                        ReusableMethods.DisplayMessageBox(ref message, grdMessage, new MessageBox
                        {
                            DisplayMessage = "Setting this back to <B>No</B> will cause any income reported for " + student.FirstName + " " + student.LastName + " to be deleted. Do you wish to proceed?",
                            Title = "Deleting Children's Income",
                            YesButtonText = "Yes",
                            NoButtonText = "No",
                            DisplayHTML = true,
                            YesButtonBackgroundColor = (Color)Application.Current.Resources["buttonColor"],
                            NoButtonBackgroundColor = (Color)Application.Current.Resources["buttonColor"],
                            CloseOnYesTapped = false,
                            BackgroundClickable = false,
                            YesTappedEvent = new EventHandler((a, b) =>
                            {
                                // Clears the income list of the child with the same Id, then
                                // stores Settings.LastFRMAPage in page before leaving.
                                application.Children.Where(it => it.Id == student.Id).Single().FreeReducedMealAppChildrenIncomes.Clear();
                                Utilities.DebugTrace("Delete Child Income", ctrl.Id.ToString() + "-" + student.Id);
                                page = Settings.LastFRMAPage;

                                // The pop goes through Application.Current.MainPage's navigation
                                // and is posted to the main thread.
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    await Application.Current.MainPage.Navigation.PopAsync();
                                });
                            }),
                            NoTappedEvent = new EventHandler((a, b) =>
                            {
                                // No undoes the change: HasIncome goes back to true and the Yes
                                // chip is highlighted again.
                                student.HasIncome = true;
                                ((Button)bo).Style = (Style)Application.Current.Resources["chipButton"];
                                yesButton.Style = (Style)Application.Current.Resources["chipButtonSelected"];
                            }),
                        }

                        );
                    }
                };
                // Sets the starting highlight: HasIncome true selects Yes; HasIncome false or a
                // completed page selects No; if neither holds, both chips keep the plain style.
                if (application.Children.Any(o => o.Id == student.Id))
                {
                    if (application.Children.Any(o => o.Id == student.Id && o.HasIncome == true))
                    {
                        yesButton.Style = (Style)Application.Current.Resources["chipButtonSelected"];
                        noButton.Style = (Style)Application.Current.Resources["chipButton"];
                    }
                    else if (application.Children.Any(o => o.Id == student.Id && o.HasIncome == false) || pageHasBeenCompleted(student))
                    {
                        yesButton.Style = (Style)Application.Current.Resources["chipButton"];
                        noButton.Style = (Style)Application.Current.Resources["chipButtonSelected"];
                    }
                }
                yesNoButtons.Children.Add(yesButton);
                yesNoButtons.Children.Add(noButton);
                ParentStack.Children.Add(yesNoButtons);
            }
        }
    }
}
