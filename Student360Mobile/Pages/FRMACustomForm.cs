/*
 * Builds the custom e-form controls of the meal application page; each builder takes an
 * EFormControl and appends a Grid, tagged with the control Id, to the given parent StackLayout.
 * Controls write user choices straight into the shared application object and set IsDirty. The
 * signature checkbox and signature stamp are linked through MessagingCenter. Checking the box sets
 * or clears SignedBy, SignedByName and SignedDate and sends SignatureCheckBoxChanged, which the
 * stamp uses to show or hide the signer's name and date. Other builders list known students while
 * adding them as children, offer unenrolled children as checkboxes and show household programs
 * with case number entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Student360Mobile.Models;
using Student360Mobile.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
	public partial class FRMACustomForm : ContentPage
	{
        /// <summary>
        /// Shows a checkbox with a red HTML label. The label text is not taken from ctrl; it
        /// arrives later through the SignatureCheckBoxTextUpdate message.
        /// </summary>
        void AddSignatureCheckbBox(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);
            var BaseGrid = GetBlankGrid(40, GridLength.Star);
            BaseGrid.ClassId = ctrl.Id.ToString();
            BaseGrid.Margin = new Thickness(ctrl.Indent ?? 0, 10, 0, 10);
            // Disabled in ReadMode so a viewed application cannot be signed or unsigned.
            var cBox = new CheckBox { HeightRequest = 25, VerticalOptions = LayoutOptions.Start, IsEnabled = !ReadMode };
            // The checked state comes from the saved signer, not from FormData. SignedBy 57 gives
            // "true", while null or 0 gives "false".
            ctrl.Value = (application.SignedBy ?? 0) > 0 ? "true" : "false";
            cBox.IsChecked = !string.IsNullOrEmpty(ctrl.Value) && ctrl.Value.ToUpper() == "TRUE";
            cBox.ClassId = ctrl.Id.ToString();
            // Checking records the current user as signer with the current time; unchecking clears
            // all three signature fields. SubmitButton_Tapped blocks submission while SignedByName
            // is empty.
            cBox.CheckedChanged += (sender, e) =>
            {
                IsDirty = true;
                ctrl.Value = cBox.IsChecked ? "true" : "false";
                if (cBox.IsChecked)
                {
                    application.SignedBy = Globals.User.MemberId;
                    application.SignedByName = Globals.User.FirstName + " " + Globals.User.LastName;
                    application.SignedDate = DateTime.Now;
                }
                else
                {
                    application.SignedBy = null;
                    application.SignedByName = "";
                    application.SignedDate = null;
                }
                // Tells the signature stamp to redraw from the updated application fields.
                MessagingCenter.Send<object, object>(this, EventMessage.SignatureCheckBoxChanged, null);
            };
            BaseGrid.Children.Add(cBox, 0, 0);
            var lbl = new Label { ClassId = ctrl.Id.ToString(), Text = "", TextColor = Color.Red, TextType = TextType.Html, VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.WordWrap, Style = (Style)Application.Current.Resources["minorLabelHTML"], Padding = new Thickness(0, 0, 0, 0), IsVisible = !ctrl.HideLabel };
            NextIsSignatureText = true;
            // When the label text arrives, the checkbox is re-centred to line up with the loaded
            // text.
            MessagingCenter.Subscribe<object, object>(this, EventMessage.SignatureCheckBoxTextUpdate, (sender, args) =>
            {
                lbl.Text = args.ToString();
                cBox.VerticalOptions = LayoutOptions.Center;
            });
            BaseGrid.Children.Add(lbl, 1, 0);
            ParentStack.Children.Add(BaseGrid);
        }

        /// <summary>
        /// Shows the signer's name in row 0 and the signed date in row 1, formatted MM/dd/yyyy.
        /// Both are hidden while SignedByName is empty.
        /// </summary>
        void AddSignatureStamp(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            var BaseGrid = GetBlankGrid(GridLength.Star, GridLength.Auto);
            BaseGrid.ClassId = ctrl.Id.ToString();
            BaseGrid.Margin = new Thickness(ctrl.Indent ?? 0, 10, 0, 10);
            var labelName = new Label { ClassId = ctrl.Id.ToString(), Text = application.SignedByName, IsVisible = !string.IsNullOrEmpty(application.SignedByName), VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.EndAndExpand, Style = (Style)Application.Current.Resources["minorLabelHTML"], Padding = new Thickness(50, 0, 0, 0) };
            var labelDate = new Label { ClassId = ctrl.Id.ToString(), IsVisible = !string.IsNullOrEmpty(application.SignedByName), Text = application.SignedDate == null ? "" : application.SignedDate.Value.ToString("MM/dd/yyyy"), VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.EndAndExpand, Style = (Style)Application.Current.Resources["minorLabelHTML"], Padding = new Thickness(50, 0, 0, 0) };
            // Keeps the stamp in step with the signature checkbox; an empty SignedByName hides and
            // blanks both labels.
            MessagingCenter.Subscribe<object, object>(this, EventMessage.SignatureCheckBoxChanged, (sender, args) =>
            {
                if (string.IsNullOrEmpty(application.SignedByName))
                {
                    labelDate.Text = "";
                    labelName.Text = "";
                    labelDate.IsVisible = false;
                    labelName.IsVisible = false;
                }
                else
                {
                    labelDate.Text = application.SignedDate == null ? "" : application.SignedDate.Value.ToString("MM/dd/yyyy");
                    labelDate.IsVisible = true;
                    labelName.IsVisible = true;
                    labelName.Text = application.SignedByName;
                }
            });
            BaseGrid.Children.Add(labelName, 0, 0);
            // The second row definition is needed before the date label can sit in row 1.
            BaseGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            BaseGrid.Children.Add(labelDate, 0, 1);
            ParentStack.Children.Add(BaseGrid);
        }

        /// <summary>
        /// Lists every student in Globals.FMAStudentLunchStatus, one label per row. Rendering it
        /// also adds to application.Children any student not yet present by StudentID. For example,
        /// with students 5 and 8 and Children holding 5, student 8 is added with IsStudent set, a
        /// temporary ID and empty Income and Programs, and two rows are shown.
        /// </summary>
        void AddKnownStudents(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            var BaseGrid = GetBlankGrid(GridLength.Star, GridLength.Auto);
            BaseGrid.ClassId = ctrl.Id.ToString();
            BaseGrid.Margin = new Thickness(ctrl.Indent ?? 0, 10, 0, 10);
            int iRows = 0;
            foreach (var student in Globals.FMAStudentLunchStatus)
            {
                if (!application.Children.Where(o => o.StudentID == student.Id).Any())
                {
                    application.Children.Add(new FreeReducedMealAppChild { ID = Globals.getTempID(), Income = new List<FreeReducedMealAppChildIncome>(), Programs = new List<FreeReducedMealAppChildProgram>(), StudentID = student.Id, IsStudent = true, FirstName = student.FirstName, LastName = student.LastName, MiddleName = student.MiddleName });
                }
                var lbl = new Label { ClassId = ctrl.Id.ToString(), Text = student.FirstName + " " + (string.IsNullOrEmpty(student.MiddleName) ? "" : student.MiddleName + " ") + student.LastName, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.StartAndExpand, Style = (Style)Application.Current.Resources["minorLabelHTML"], Padding = new Thickness(50, 0, 0, 0) };
                BaseGrid.Children.Add(lbl, 0, iRows);
                iRows++;
                BaseGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            ParentStack.Children.Add(BaseGrid);
        }

        /// <summary>
        /// Shown only when there are unenrolled children. The HTML intro is added to the parent
        /// stack above the grid, and each child then gets a checkbox bound to its IsSelected flag.
        /// </summary>
        void AddOtherStudents(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            if (application.Children != null && unEnrolledChildren != null && unEnrolledChildren.Any())
            {
                var BaseGrid = GetBlankGrid(GridLength.Auto, GridLength.Star);
                BaseGrid.ClassId = ctrl.Id.ToString();
                BaseGrid.Margin = new Thickness(ctrl.Indent ?? 0, 10, 0, 10);
                // add text...
                var sOtherStudents = "Our records also show other children associated with your household who are not currently enrolled for " + Globals.SelectedYear.Description + ".<br />" +
                                     "<b>Please select any of these who will be attending " + Globals.DistrictLogin.DistrictName + " in " + Globals.SelectedYear.Description + ":</b>";
                var lblOtherStudants = new Label { ClassId = ctrl.Id.ToString(), Text = sOtherStudents, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap, Style = (Style)Application.Current.Resources["minorLabelHTML"], TextType = TextType.Html, Padding = new Thickness(0, 0, 0, 0) };
                ParentStack.Children.Add(lblOtherStudants);

                int iRows = 0;
                foreach (var student in unEnrolledChildren)
                {
                    var ssuffix = "";
                    // The suffix is the CodeDescription of the SuffixList entry whose Id equals
                    // SuffixID as text, so SuffixID 2 matches Id "2". With no suffix the name ends
                    // in a space.
                    if (Globals.SuffixList.Where(o => student.SuffixID.HasValue && o.Id == student.SuffixID.ToString()).Any())
                    {
                        ssuffix = Globals.SuffixList.Where(o => student.SuffixID.HasValue && o.Id == student.SuffixID.ToString()).FirstOrDefault().CodeDescription;
                    }
                    var cBoxOtherStudent = GetCheckBox(ctrl.Id.ToString(), BaseGrid, iRows, student.FirstName + " " + (string.IsNullOrEmpty(student.MiddleName) ? "" : student.MiddleName + " ") + student.LastName + " " + ssuffix, new Thickness(20, 0, 0, 0));
                    cBoxOtherStudent.IsChecked = student.IsSelected;
                    // The grid's first child acts as the master box, and setting IsChecked on
                    // other boxes here runs their own handlers in turn.
                    cBoxOtherStudent.CheckedChanged += (sender, e) =>
                    {
                        // unchecking the first checkbox should toggle off all the boxes
                        if (cBoxOtherStudent == ((CheckBox)((Grid)((View)sender).Parent).Children[0]))
                        {
                            student.IsSelected = cBoxOtherStudent.IsChecked;
                            foreach (var vw in ((Grid)((View)sender).Parent).Children)
                            {
                                // Only CheckBox children are touched, and only when the master box
                                // is being unchecked.
                                if (vw.GetType() == typeof(CheckBox) && !cBoxOtherStudent.IsChecked)
                                {
                                    ((CheckBox)vw).IsChecked = cBoxOtherStudent.IsChecked;
                                }
                            }
                        }
                        else
                        {
                            // if any individual check box is checked make sure the select all box is checked
                            if (cBoxOtherStudent.IsChecked)
                            {
                                ((CheckBox)((Grid)((View)sender).Parent).Children[0]).IsChecked = true;
                                student.IsSelected = true;
                            }
                            else
                            {
                                // if the current box is unchecked and this is the only one checked, also uncheck the first box
                                if (((Grid)((View)sender).Parent).Children.OfType<CheckBox>().Count(o => o.IsChecked).Equals(0))
                                {
                                    ((CheckBox)((Grid)((View)sender).Parent).Children[0]).IsChecked = false;
                                }
                                student.IsSelected = false;
                            }
                        }
                        IsDirty = true;
                    };
                    BaseGrid.Children.Add(cBoxOtherStudent, 0, iRows);
                    iRows++;
                    BaseGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                }
                ParentStack.Children.Add(BaseGrid);
            }
        }

        /// <summary>
        /// Shows each program that is a household program and not a child program, in DisplayOrder.
        /// Each program takes two rows: checkbox and name, then a case number entry across both
        /// columns. The grid is added only if at least one program qualified, so two programs use
        /// rows 0 to 3.
        /// </summary>
        void AddHouseholdPrograms(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            if (frmaProgram != null && frmaProgram.Any())
            {
                var BaseGrid = GetBlankGrid(40, GridLength.Star);
                BaseGrid.ClassId = ctrl.Id.ToString();
                BaseGrid.Margin = new Thickness(ctrl.Indent ?? 0, 10, 0, 10);
                int iHouseholdEntryCnt = 0;
                foreach (var program in frmaProgram.Where(o => !o.IsChildProgram && o.IsHouseholdProgram).OrderBy(o => o.DisplayOrder))
                {
                    CheckBox cBoxHouseholdProgram = new CheckBox { HeightRequest = 25, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Start, Margin = new Thickness(0, 0, 0, 0) };
                    Entry tEntry = new Entry { Margin = new Thickness(50, 0, 0, 0), Placeholder = program.ShortName + " Case Number *", ClassId = ctrl.Id.ToString(), VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Style = (Style)Application.Current.Resources["minorEntry"], };
                    // Guarantees a list exists before the lookups below and the handlers that add
                    // to it.
                    if (application.Programs == null)
                    {
                        application.Programs = new List<FreeReducedMealAppHouseholdProgram>();
                    }
                    cBoxHouseholdProgram.IsChecked = application.Programs.Where(o => o.ProgramID == program.ID && o.Selected == true).Any();
                    tEntry.IsVisible = cBoxHouseholdProgram.IsChecked;
                    cBoxHouseholdProgram.ClassId = ctrl.Id.ToString();
                    // Checking creates the program entry or updates it with the current case
                    // number and Selected true. Unchecking only clears Selected, so the entry and
                    // its CaseNumber are kept for a later re-check.
                    cBoxHouseholdProgram.CheckedChanged += (sender, e) =>
                    {
                        // update AppHouseholdProgram field
                        if (cBoxHouseholdProgram.IsChecked)
                        {
                            // add app program
                            if (!application.Programs.Where(o => o.ProgramID == program.ID).Any())
                            {
                                application.Programs.Add(new FreeReducedMealAppHouseholdProgram { ProgramID = program.ID, CaseNumber = tEntry.Text, Selected = true });
                            }
                            else
                            {
                                application.Programs.Where(o => o.ProgramID == program.ID).FirstOrDefault().CaseNumber = tEntry.Text;
                                application.Programs.Where(o => o.ProgramID == program.ID).FirstOrDefault().Selected = true;
                            }
                        }
                        else
                        {
                            // remove app program
                            if (application.Programs.Where(o => o.ProgramID == program.ID).Any())
                            {
                                application.Programs.Where(o => o.ProgramID == program.ID).FirstOrDefault().Selected = false;
                            }
                        }
                        tEntry.IsVisible = cBoxHouseholdProgram.IsChecked;
                        IsDirty = true;
                    };
                    BaseGrid.Children.Add(cBoxHouseholdProgram, 0, iHouseholdEntryCnt);
                    BaseGrid.Children.Add(new Label { Text = program.Name, Style = (Style)Application.Current.Resources["minorLabelHTML"], VerticalOptions = LayoutOptions.Center }, 1, iHouseholdEntryCnt);
                    iHouseholdEntryCnt++;
                    BaseGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    // The saved case number is loaded before the TextChanged handler is attached,
                    // so showing it neither marks the form dirty nor changes Selected.
                    tEntry.Text = string.Empty;
                    if (application.Programs.Where(o => o.ProgramID == program.ID).Any())
                    {
                        tEntry.Text = application.Programs.Where(o => o.ProgramID == program.ID).FirstOrDefault().CaseNumber;
                    }
                    tEntry.WidthRequest = 400;
                    // Edits count only while the box is checked: an empty entry clears Selected,
                    // and any text stores the case number with Selected true. IsDirty is set on
                    // every edit, checked or not.
                    tEntry.TextChanged += (sender, e) =>
                    {
                        // update AppHouseholdProgram field
                        if (cBoxHouseholdProgram.IsChecked)
                        {
                            if (string.IsNullOrEmpty(tEntry.Text))
                            {
                                // remove app program
                                if (application.Programs.Where(o => o.ProgramID == program.ID).Any())
                                {
                                    application.Programs.Where(o => o.ProgramID == program.ID).FirstOrDefault().Selected = false;
                                }
                            }
                            else
                            {
                                // update or insert app program
                                if (application.Programs.Where(o => o.ProgramID == program.ID).Any())
                                {
                                    application.Programs.Where(o => o.ProgramID == program.ID).FirstOrDefault().CaseNumber = tEntry.Text;
                                    application.Programs.Where(o => o.ProgramID == program.ID).FirstOrDefault().Selected = true;
                                }
                                else
                                {
                                    application.Programs.Add(new FreeReducedMealAppHouseholdProgram { ProgramID = program.ID, CaseNumber = tEntry.Text, Selected = true });
                                }
                            }
                        }
                        IsDirty = true;
                    };
                    BaseGrid.Children.Add(tEntry, 0, iHouseholdEntryCnt);
                    Grid.SetColumnSpan(tEntry, 2);
                    iHouseholdEntryCnt++;
                    BaseGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                }
                if (iHouseholdEntryCnt > 0)
                {
                    ParentStack.Children.Add(BaseGrid);
                }
            }
        }
    }
}
