/*
 * Builds the yes/no chip buttons and per-student checkbox grids for three eligibility questions
 * (foster care and one of three program IDs), plus an HTML sentence that summarises the program
 * answers. The buttons and checkboxes write straight into the shared `application` model: each
 * child's `IsFosterChild` flag, its `Programs` entries, and the application-level
 * `IsFosterChecked` and `Programs` records. Each checkbox grid starts hidden. It is shown when the
 * stored answer is yes, or when the Yes button is pressed. An unanswered question is shown as No
 * once `pageHasBeenCompleted(currentChild)` reports the page as done. `programSummary` reads the
 * per-child `Programs` entries that `MckinneyVentoButtons` creates and marks.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Xamarin.Essentials;
using Xamarin.Forms;
using Student360Mobile.Models;
using Plugin.SimpleAudioPlayer;
using Microsoft.AppCenter.Analytics;

namespace Student360Mobile.Pages
{
    public partial class FRMACustomForm : ContentPage
    {
        /// <summary>
        /// Adds a Yes/No row to `ParentStack`, followed by a grid with one checkbox and name label
        /// per student. The grid is visible only while the answer is Yes. `StackNo` is not read
        /// here.
        /// </summary>
        private void FosterCareButtons(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);
            StackLayout outer = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            Grid cBoxGrid = GetBlankGrid(40, GridLength.Star);
            cBoxGrid.ClassId = ctrl.Id.ToString();
            cBoxGrid.Margin = new Thickness((double)(ctrl.Indent ?? 0), 10, 0, 10);

            // With no students, `Any` is false and `All` over the empty sequence is true, so the
            // answer becomes false. With students present and none flagged, neither branch runs
            // and any earlier value, including null, is kept.
            if (application.Children.Where(o => o.IsStudent).Any(o => o.IsFosterChild))
            {
                application.IsFosterChecked = true;
            }
            else if (application.Children.Where(o => o.IsStudent).All(o => o.IsFosterChild))
            {
                application.IsFosterChecked = false;
            }



            Button yesButton = new Button
            {
                Margin = new Thickness(20, 0, 0, 0),
                Text = "Yes",
                CornerRadius = 3,
                Style = (Style)Application.Current.Resources["chipButton"]
            };

            Button noButton = new Button
            {
                Margin = new Thickness(20, 0, 0, 0),
                Text = "No",
                CornerRadius = 3,
                Style = (Style)Application.Current.Resources["chipButton"]
            };

            // This handler is attached before the per-student handlers added in the loop below. It
            // runs first and clears every flag, then each later handler copies its checkbox back
            // into the flag. The net effect of Yes is that the flags match the checkboxes.
            yesButton.Clicked += (sender, e) =>
            {
                this.IsDirty = true;
                cBoxGrid.IsVisible = true;
                yesButton.Style = (Style)Application.Current.Resources["chipButtonSelected"];
                noButton.Style = (Style)Application.Current.Resources["chipButton"];
                application.IsFosterChecked = true;
                foreach (var student in application.Children.Where(o => o.IsStudent))
                {
                    student.IsFosterChild = false;
                }
            };
            // No clears every student's flag but leaves the checkboxes as they are. Pressing Yes
            // again restores the flags from those boxes through the per-student handlers.
            noButton.Clicked += (sender, e) =>
            {
                this.IsDirty = true;
                noButton.Style = (Style)Application.Current.Resources["chipButtonSelected"];
                yesButton.Style = (Style)Application.Current.Resources["chipButton"];
                cBoxGrid.IsVisible = false;
                application.IsFosterChecked = false;
                foreach (var student in application.Children.Where(o => o.IsStudent))
                {
                    student.IsFosterChild = false;
                }
            };

            // Initial state is hidden with neither chip selected. The checks below select one chip
            // only when an answer exists, or when the page counts as completed.
            cBoxGrid.IsVisible = false;

            if (application.IsFosterChecked == true)
            {
                cBoxGrid.IsVisible = true;
                yesButton.Style = (Style)Application.Current.Resources["chipButtonSelected"];
            }

            // An unanswered question on a completed page is shown as No and stored as false. It
            // therefore stays No on later builds even if the page is no longer completed.
            if (application.IsFosterChecked == false || ((application.IsFosterChecked == null) && pageHasBeenCompleted(currentChild)))
            {
                noButton.Style = (Style)Application.Current.Resources["chipButtonSelected"];
                application.IsFosterChecked = false;
            }


            outer.Children.Add(yesButton);
            outer.Children.Add(noButton);

            ParentStack.Children.Add(outer);

            // `i` is the grid row. The checkbox goes in column 0 and the name in column 1, and a
            // row definition is appended after each student.
            int i = 0;
            foreach (var student in application.Children.Where(o => o.IsStudent))
            {
                CheckBox cbox = new CheckBox
                {
                    HorizontalOptions = LayoutOptions.End,
                    HeightRequest = 25,
                    IsChecked = student.IsFosterChild,
                    VerticalOptions = LayoutOptions.Start
                };

                cbox.CheckedChanged += (sender, e) =>
                {
                    student.IsFosterChild = cbox.IsChecked;
                    this.IsDirty = true;
                };
                // This runs after the Yes handler above has reset the flag, so it reapplies this
                // student's checkbox state.
                yesButton.Clicked += (sender, e) => student.IsFosterChild = cbox.IsChecked;

                cBoxGrid.Children.Add(cbox, 0, i);
                // The middle name is included only when present. For example, "Ana", "" and "Lee"
                // give "Ana Lee", and "Ana", "Marie" and "Lee" give "Ana Marie Lee".
                cBoxGrid.Children.Add(new Label
                {
                    Text = student.FirstName + " " + (string.IsNullOrEmpty(student.MiddleName) ? "" : (student.MiddleName + " ")) + student.LastName,
                    Style = (Style)Application.Current.Resources["minorLabelHTML"],
                    VerticalOptions = LayoutOptions.Center
                }, 1, i);

                i++;
                cBoxGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            ParentStack.Children.Add(cBoxGrid);
        }
        /// <summary>
        /// Builds a Yes/No row and per-student grid for one program, chosen by the flags. Only
        /// non-foster students appear in the grid, and the answer is stored both on each child's
        /// `Programs` entry and on the application-level entry with the same program ID.
        /// </summary>
        private void MckinneyVentoButtons(EFormControl ctrl, int StackNo, StackLayout ParentStack, bool blnMcKinneyVento, bool blnMepButton, bool blnRunawayYouth)
        {
            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);
            // The check looks at all children, students or not, while the rows below list only
            // non-foster students. If every child is a foster child, nothing is added to
            // `ParentStack`.
            if (application.Children.Any(o => !o.IsFosterChild))
            {
                int i = 0;
                Grid cBoxGrid = GetBlankGrid(40, GridLength.Star);
                cBoxGrid.ClassId = ctrl.Id.ToString();
                cBoxGrid.Margin = new Thickness((double)(ctrl.Indent ?? 30), 10, 0, 10);

                // The first true flag wins. `blnMcKinneyVento` gives 4, else `blnMepButton` gives
                // 5, else 6. `programSummary` reads 4, 5 and 6 as McKinney-Vento, MEP and
                // runaway/homeless youth.
                int x = blnMcKinneyVento ? 4 : (blnMepButton ? 5 : 6);

                StackLayout outer = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    Spacing = 0,
                };

                Button yesButton = new Button
                {
                    Margin = new Thickness(20, 0, 0, 0),
                    Text = "Yes",
                    CornerRadius = 3,
                    Style = (Style)Application.Current.Resources["chipButton"]
                };

                Button noButton = new Button
                {
                    Margin = new Thickness(20, 0, 0, 0),
                    Text = "No",
                    CornerRadius = 3,
                    Style = (Style)Application.Current.Resources["chipButton"]
                };

                // Yes creates a missing program entry for every listed student and marks each
                // entry selected, whatever its checkbox shows. It also marks the application-level
                // entry and sets its `Students` from `OutputChildrenList`.
                yesButton.Clicked += (sender, e) =>
                {
                    this.IsDirty = true;

                    foreach (var student in application.Children.Where(o => !o.IsFosterChild && o.IsStudent))
                    {
                        var program = student.Programs.FirstOrDefault(p => p.ProgramID == x);
                        if (program == null)
                        {
                            program = new FreeReducedMealAppChildProgram { ChildID = student.ID, ProgramID = x };
                            student.Programs.Add(program);
                        }
                        program.Selected = true;
                    }

                    cBoxGrid.IsVisible = true;
                    yesButton.Style = (Style)Application.Current.Resources["chipButtonSelected"];
                    noButton.Style = (Style)Application.Current.Resources["chipButton"];
                    // This expects `application.Programs` to already hold an entry with ProgramID
                    // `x`. If it does not, `FirstOrDefault` returns null and the assignment throws
                    // a NullReferenceException.
                    application.Programs.Where(p => p.ProgramID == x).FirstOrDefault().Selected = true;
                    application.Programs.Where(p => p.ProgramID == x).FirstOrDefault().Students = OutputChildrenList(application.Children);
                };

                noButton.Clicked += (sender, e) =>
                {
                    this.IsDirty = true;

                    noButton.Style = (Style)Application.Current.Resources["chipButtonSelected"];
                    yesButton.Style = (Style)Application.Current.Resources["chipButton"];
                    application.Programs.Where(p => p.ProgramID == x).FirstOrDefault().Selected = false;

                    cBoxGrid.IsVisible = false;

                    foreach (var student in application.Children.Where(o => !o.IsFosterChild && o.IsStudent))
                    {
                        // `?.` covers a child whose `Programs` list is still null. The entry is
                        // only unmarked, never removed, so Yes can mark it again.
                        var program = student.Programs?.FirstOrDefault(p => p.ProgramID == x);
                        if (program != null)
                        {
                            program.Selected = false;
                        }
                    }
                };

                outer.Children.Add(yesButton);
                outer.Children.Add(noButton);

                ParentStack.Children.Add(outer);

                // Before building each checkbox, this gives the student a `Programs` list and an
                // entry for `x`. This guarantees that the lookups in the initial value and in
                // `CheckedChanged` below find an entry.
                foreach (var student in application.Children.Where(o => !o.IsFosterChild && o.IsStudent))
                {
                    // The lookup finds this same `student` object (`o == student`), so the effect
                    // is to give `student.Programs` a list when it is null.
                    if (application.Children.Where(o => o.IsStudent == student.IsStudent).FirstOrDefault(o => o == student).Programs == null)
                    {
                        application.Children.Where(o => o.IsStudent == student.IsStudent).FirstOrDefault(o => o == student).Programs = new List<FreeReducedMealAppChildProgram>();
                    }
                    if (!student.Programs.Any(p => p.ProgramID == x))
                    {
                        student.Programs.Add(new FreeReducedMealAppChildProgram { ChildID = student.ID, ProgramID = x });
                    }

                    CheckBox cbox = new CheckBox
                    {
                        HorizontalOptions = LayoutOptions.End,
                        HeightRequest = 25,
                        IsChecked = student.IsFosterChild,
                        VerticalOptions = LayoutOptions.Start
                    };

                    // The entry for `x` always exists after the block above, so this always runs.
                    // The `IsFosterChild` start value, which is always false for these students,
                    // is replaced by the entry's `Selected`.
                    if (application.Children.Where(o => o.IsStudent == student.IsStudent).FirstOrDefault(o => o == student).Programs.Any(p => p.ProgramID == x))
                    {
                        cbox.IsChecked = application.Children.Where(o => o.IsStudent).FirstOrDefault(o => o == student).Programs.Where(p => p.ProgramID == x).FirstOrDefault().Selected;
                    }

                    // Each checkbox writes only its own student's entry for `x`. The
                    // application-level answer is left unchanged.
                    cbox.CheckedChanged += (sender, e) =>
                    {
                        if (cbox.IsChecked)
                        {
                            application.Children.Where(o => o.IsStudent).FirstOrDefault(o => o == student).Programs.Where(p => p.ProgramID == x).FirstOrDefault().Selected = true;
                        }
                        else
                        {
                            application.Children.Where(o => o.IsStudent).FirstOrDefault(o => o == student).Programs.Where(p => p.ProgramID == x).FirstOrDefault().Selected = false;
                        }

                        this.IsDirty = true;
                    };

                    cBoxGrid.Children.Add(cbox, 0, i);
                    cBoxGrid.Children.Add(new Label
                    {
                        Text = student.FirstName + " " + (string.IsNullOrEmpty(student.MiddleName) ? "" : (student.MiddleName + " ")) + student.LastName,
                        Style = (Style)Application.Current.Resources["minorLabelHTML"],
                        VerticalOptions = LayoutOptions.Center
                    }, 1, i);

                    i++;
                    cBoxGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                }

                cBoxGrid.IsVisible = false;

                // The application-level `Selected` is read as three-way: true, false, or null for
                // no answer. Null shows nothing unless the page is completed, in which case No is
                // shown and false is stored.
                if (application.Programs.FirstOrDefault(p => p.ProgramID == x).Selected != null || pageHasBeenCompleted(currentChild))
                {
                    if (application.Programs.FirstOrDefault(p => p.ProgramID == x).Selected == true)
                    {
                        cBoxGrid.IsVisible = true;
                        yesButton.Style = (Style)Application.Current.Resources["chipButtonSelected"];
                    }
                    else if (application.Programs.FirstOrDefault(p => p.ProgramID == x).Selected == false  || ((application.Programs.FirstOrDefault(p => p.ProgramID == x).Selected == null) && pageHasBeenCompleted(currentChild)))
                    {
                        noButton.Style = (Style)Application.Current.Resources["chipButtonSelected"];
                        application.Programs.Where(p => p.ProgramID == x).FirstOrDefault().Selected = false;
                    }
                }

                ParentStack.Children.Add(cBoxGrid);
            }
        }
        /// <summary>
        /// Composes one HTML sentence from the per-child program entries with IDs 4, 5 and 6, and
        /// adds it to `ParentStack` as a Label. `StackNo` is not read.
        /// </summary>
        private void programSummary(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);
            Boolean AllSelected = false;
            Boolean MEPSelected = false;
            Boolean RHYASelected = false;
            int countOfProgs = 0;

            int countOfStudents = application.Children.Where(o => o.IsStudent).Count();
            // `AllSelected` means every student has at least one selected entry of any program.
            // With zero students both counts are 0, so it is true.
            var allStudentsSelected = application.Children.Where(o => o.IsStudent && o.Programs != null && o.Programs.Any(p => p.Selected == true));

            if (countOfStudents == allStudentsSelected.Count())
            {
                AllSelected = true;
            }

            // These three checks scan every child, students or not, with a null `Programs` list
            // counting as no selection. `countOfProgs` is how many of the three are true, from 0
            // to 3.
            Boolean MVAOSelected = application.Children.Any(c => c.Programs != null && c.Programs.Any(p => p.Selected == true && p.ProgramID == 4));
            MEPSelected = application.Children.Any(c => c.Programs != null && c.Programs.Any(p => p.Selected == true && p.ProgramID == 5));
            RHYASelected = application.Children.Any(c => c.Programs != null && c.Programs.Any(p => p.Selected == true && p.ProgramID == 6));

            if (MVAOSelected)
            {
                countOfProgs += 1;
            }
            if (MEPSelected)
            {
                countOfProgs += 1;
            }
            if (RHYASelected)
            {
                countOfProgs += 1;
            }               

            // Example traces: all three selected gives "A, B, or C."; 4 and 5 give "A or B."; 4
            // and 6 give "A or C."; 5 and 6 give "B or C."; a single program gives only its
            // phrase.
            string text = "";
            if (AllSelected)
            {
                text = "You have indicated that all your students ";
            }
            else
            {
                text = "You have indicated that some of your students  ";
            }
            if (MVAOSelected)
            {
                text += "receive assistance under the <B>McKinney-Vento Homeless Assistance Act</B>";
            }
            if (countOfProgs == 3)
            {
                text += ", ";
            }
            if ((MVAOSelected && countOfProgs == 2))
            {
                text += " or ";
            }
            if (MEPSelected)
            {
                text += "participate in the <B>Migrant Education Program (MEP)</B>";
                if (countOfProgs == 3)
                {
                    text += ", ";
                }
            }
            // This handles the joiner before the runaway phrase when McKinney-Vento does not
            // supply one. With 5 and 6 it adds " or " after the MEP phrase. With all three it adds
            // "or " after the ", " already written.
            if ((!MVAOSelected || countOfProgs == 3) && RHYASelected && countOfProgs > 1)
            {
                if (countOfProgs == 2)
                {
                    text += " ";
                }
                text += "or ";
            }
            if (RHYASelected)
            {
                text += "participate in a program under the <B>Runaway and Homeless Youth Act</B>";
            }
            // With no program selected, the sentence is just the opening words followed by this
            // period.
            text += ".";

            // `TextType.Html` makes the `<B>` tags render as bold program names instead of showing
            // as literal text.
            ParentStack.Children.Add(new Label { ClassId = ctrl.Id.ToString(), Text = text
                , VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.StartAndExpand
                , Style = (Style)Application.Current.Resources["minorLabelHTML"]
                , TextType = TextType.Html
                , Padding = new Thickness(0, 0, 0, 0) });
        }
    }
}
