namespace Student360Mobile.Pages
{
    using System.Collections.Generic;
    using System.Linq;
    using Student360Mobile.CustomControls;
    using Student360Mobile.Models;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;

    /// <summary>
    /// Defines the <see cref="FRMACustomForm" />
    /// </summary>
    public partial class FRMACustomForm : ContentPage
    {
        /// <summary>
        ///  When a checkbox is changed to selected an entry box should become visible where you can enter a case number otherwise hide the entry box and reset the text and selected flag
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="CheckedChangedEventArgs"/></param>
        private void HandleProgramCheckbox(object sender, CheckedChangedEventArgs e)
        {
            var cBox = (CheckBox)sender;
            IsDirty = true;
            if (cBox.IsChecked)
            {
                application.Programs
                    .Where(o => o.ProgramID == program.ID)
                    .FirstOrDefault().Selected = true;

                BaseEntryBox.IsVisible = true;
            }
            else
            {
                BaseEntryBox.Text = "";
                BaseEntryBox.IsVisible = false;
                application.Programs
                    .Where(o => o.ProgramID == program.ID)
                    .FirstOrDefault().Selected = false;
            }
        }

        /// <summary>
        /// Handles saving the case number upon change
        /// </summary>
        /// <param name="s">the <see cref="object"/></param>
        /// <param name="e">e <see cref="TextChangedEventArgs"/></param>
        private void SaveCaseNumber(object s, TextChangedEventArgs e)
        {
            IsDirty = true;
            application.Programs.Where(o => o.ProgramID == program.ID)
                .FirstOrDefault().CaseNumber = BaseEntryBox.Text;
        }

        /// <summary>
        /// When household is selected that says they receive benefits set selected flag on the program, show the checkboxes and clear the individual selections
        /// </summary>
        /// <param name="sender">the <see cref="object"/></param>
        /// <param name="e">the <see cref="System.EventArgs"/></param>
        private void ReceivesNo_SelectionChanged(object sender, System.EventArgs e)
        {
            cBoxGrid.IsVisible = true;
            IsDirty = true;

            yesButton.Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButtonSelected"];
            noButton.Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButton"];

            application.Programs
                .Where(o => o.ProgramID == CurrentProgram)
                .FirstOrDefault().Selected = true;
            application.Children.Where(o => o.Programs.Any(i => i.ProgramID == CurrentProgram)).ForEach(o =>
            o.Programs.Where(i => i.ProgramID == CurrentProgram).ToList().ForEach(i => i.Selected = false)
            );
        }

        /// <summary>
        /// When household is selected that says they do not receive benefits clear the selected flag on the program, update the individual selections and hide the checkboxes
        /// </summary>
        /// <param name="sender">the <see cref="object"/></param>
        /// <param name="e">the <see cref="System.EventArgs"/></param>
        private void ReceivesNo_SelectionChanged1(object sender, System.EventArgs e)
        {
            noButton.Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButtonSelected"];
            yesButton.Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButton"];

            application.Programs
                .Where(o => o.ProgramID == CurrentProgram)
                .FirstOrDefault().Selected = false;

            application.Children.ForEach(o =>
            o.Programs.Where(i => i.ProgramID == CurrentProgram).ToList().ForEach(i => i.Selected = true)
            );

            cBoxGrid.IsVisible = false;
            IsDirty = true;
        }

        /// <summary>
        /// When an individual receiving benefits checkbox is changed, add the program to the child if it is missing or update its selected flag
        /// if you are unchecking a previously checked item then clear the flag
        /// </summary>
        /// <param name="sender">the <see cref="object"/></param>
        /// <param name="e">the <see cref="CheckedChangedEventArgs"/></param>
        private void HandleIndividualCheckBox(object sender, CheckedChangedEventArgs e)
        {
            var cbox = (CheckBox)sender;
            IsDirty = true;
            if (cbox.IsChecked)
            {
                if (!application.Children.Where(o => o.StudentID == student.StudentID).FirstOrDefault().Programs.Any(o => o.ProgramID == CurrentProgram))
                {
                    application.Children.Where(o => o.StudentID == student.StudentID).FirstOrDefault().Programs.Add(new FreeReducedMealAppChildProgram() { ChildID = student.StudentID.GetValueOrDefault(), ProgramID = CurrentProgram, Selected = true });
                }
                else
                {
                    application.Children.Where(o => o.StudentID == student.StudentID).FirstOrDefault().Programs.Where(o => o.ProgramID == CurrentProgram).FirstOrDefault().Selected = true;
                }
            }
            else
            {
                if (application.Children.Where(o => o.StudentID == student.StudentID).FirstOrDefault().Programs.Any(o => o.ProgramID == CurrentProgram))
                {
                    application.Children.Where(o => o.StudentID == student.StudentID).FirstOrDefault().Programs.Where(o => o.ProgramID == CurrentProgram).FirstOrDefault().Selected = false;
                }
            }
        }

        /// <summary>
        /// When a child is marked as having income select the yes button and set the income flag
        /// </summary>
        /// <param name="sender">the <see cref="object"/></param>
        /// <param name="e">the <see cref="System.EventArgs"/></param>
        private void HandleIncomeYes(object sender, System.EventArgs e)
        {
            IsDirty = true;
            yesButton.Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButtonSelected"];
            noButton.Style = (Style)Xamarin.Forms.Application.Current.Resources["chipButton"];
            application.Children.Where(o => o.ID == student.ID).FirstOrDefault().HasIncome = true;
        }

        /// <summary>
        /// Format individual children based on if they are a student, and save who has income
        /// </summary>
        /// <param name="labelHeader"> <see cref="Label"/></param>
        /// <param name="childGrid"><see cref="Grid"/></param>
        private void Handle520Children(Label labelHeader, Grid childGrid)
        {
            foreach (var student in application.Children.Where(o => o.IsStudent))
            {
                //make the grid
                var childrenGrid = new Grid { ColumnSpacing = 15, Padding = 0, Margin = 0, };
                childrenGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(40, GridUnitType.Absolute) });
                childrenGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                childrenGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(40, GridUnitType.Absolute) });

                var studentCheckboxGrid = new Grid { ColumnSpacing = 7, Padding = 0, Margin = 0 };
                studentCheckboxGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
                studentCheckboxGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

                // make the checkbox associated with a student
                BaseCheckBox cbox = new BaseCheckBox();
                cbox.FieldType = SourceApp.HouseholdIncomeEarner;
                cbox.FieldName = "HasIncome";
                cbox.FieldId = student.StudentID.GetValueOrDefault();
                cbox.VerticalOptions = LayoutOptions.Start;
                cbox.CheckedChanged += (s, e) =>
                {
                    IsDirty = true;
                    application.Children.Where(o => o.ID == student.ID).FirstOrDefault().HasIncome = cbox.IsChecked;
                };
                cbox.IsChecked = application.Children.Where(o => o.ID == student.ID).Any(o => o.HasIncome.HasValue && o.HasIncome == true) ? true : false;
                studentCheckboxGrid.Children.Add(cbox, 0, 0);

                StackLayout grades = new StackLayout { Spacing = 0, Orientation = StackOrientation.Vertical };

                var LookupGrade1 = LookupsTable.GetLookupDataForLookup(nameof(Grade)).Where(o => student.SuffixID.HasValue && o.Id == student.SuffixID.ToString()).ToList();
                var grade = new LookUpData() { DescriptionEn = nameof(Grade), DescriptionSp = nameof(Grade) };
                if (student.SuffixID.HasValue)
                {
                    grade = LookupsTable.GetLookupDataForLookup(nameof(Grade)).Where(o => student.SuffixID.HasValue && o.Id == student.SuffixID.ToString()).FirstOrDefault() ?? grade;
                }

                Label labelGrade = new Label() { StyleId = "disclaimerLabel", Text = grade.Name, Margin = new Thickness(3, 0, 0, 2) };
                StackLayout studentInfo = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };
                Label labelName = new Label() { StyleId = "disclaimerLabel", Text = $"{student.FirstName} {student.LastName}", Margin = new Thickness(3, 0, 0, 2) };

                grades.Children.Add(labelName);

                if (!string.IsNullOrEmpty(student.SuffixID.ToString())) { grades.Children.Add(labelGrade); }

                childrenGrid.Children.Add(studentCheckboxGrid, 0, 0);
                childrenGrid.Children.Add(grades, 1, 0);

                childGrid.Children.Add(childrenGrid);
            }
        }

        /// <summary>
        /// Format individual children that are not students
        /// </summary>
        /// <param name="labelHeader"><see cref="Label"/></param>
        /// <param name="childGrid"><see cref="Grid"/></param>
        private void HandleNonstudents(Label labelHeader, Grid childGrid)
        {
            foreach (var student in Globals.LocalMealData.Children)
            {
                var lastInit = !string.IsNullOrWhiteSpace(student.MiddleInitial) ? $"{student.LastName}, {student.FirstName} {student.MiddleInitial}." : $"{student.LastName}, {student.FirstName}.";
                var childrenGrid = new Grid { ColumnSpacing = 0, Padding = 0, Margin = 0 };

                //make the grid
                childrenGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                childrenGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(40, GridUnitType.Absolute) });
                var labelName = new Label() { StyleId = "disclaimerLabel", Text = lastInit };
                childrenGrid.Children.Add(labelName);

                var DeleteButton = new UnderlineableLabel
                {
                    StyleId = "delete",
                    Style = (Style)Xamarin.Forms.Application.Current.Resources["penIcon"],
                };

                DeleteButton.Clicked += async (s, e) =>
                {
                    if (await DisplayAlert("Delete", "Are you sure you want to delete this record?", "OK", "Cancel"))
                    {
                        IsDirty = true;
                        student.AppID = 0;
                        labelName.IsVisible = false;
                        DeleteButton.IsVisible = false;

                        //remove the student from local data memory
                        var studentToRemove = Globals.FreeReducedMealData.Children.Where(o => o.LastName == student.LastName && o.FirstName == student.FirstName).FirstOrDefault();
                        Globals.FreeReducedMealData.Children.Remove(studentToRemove);

                        //Hide the labels and grid if no non-student children remain
                        if (!Globals.FreeReducedMealData.Children.Any(o => !o.IsStudent))
                        {
                            labelHeader.IsVisible = false;
                            childGrid.IsVisible = false;
                        }
                    }
                };

                childrenGrid.Children.Add(DeleteButton, 1, 0);
                childGrid.Children.Add(childrenGrid);
            }
        }
    }
}
