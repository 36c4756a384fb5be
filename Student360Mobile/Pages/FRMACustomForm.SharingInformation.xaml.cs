/*
 * Builds the consent section that asks, for each information-sharing waiver in
 * `confidentiallyWaiverLookups`, whether the applicant's data may be shared. Each waiver is
 * answered No, Yes, or Yes for only some students. The answers are stored in
 * `application.InfoSharing`, with one entry per waiver matched by comparing `WaiverProgramID` as a
 * string to the waiver's `Id`. Each entry holds a `ShareWith` value ("none", "all" or "selected")
 * and a `StudentIds` list. Changing a radio updates `ShareWith` and broadcasts
 * `SharingProgramOptionChanged` through `MessagingCenter`. Every student checkbox subscribes to
 * that broadcast to refresh its state. Ticking checkboxes in turn changes which radio is checked.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Student360Mobile;
using Student360Mobile.Models;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Essentials;
using Student360Mobile.Services;

namespace Student360Mobile.Pages 
{
    public partial class FRMACustomForm : ContentPage
    {
        /// <summary>
        /// Adds two explanatory labels and one grid to `ParentStack`. Per waiver, the grid holds a
        /// title row, three radio rows, optional per-student checkbox rows and a trailing empty
        /// row. `StackNo` is not read.
        /// </summary>
        private void SharingInformationGrid(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            // `controlLoading` stays true for the whole build and is cleared at the end, including
            // when there are no waivers and nothing is added.
            controlLoading = true;

            if (confidentiallyWaiverLookups != null && confidentiallyWaiverLookups.Any())
            {
                Label LabelInfo = new Label { ClassId = ctrl.Id.ToString(), Text = "To save you time and effort, the information you gave on this application may be shared with other programs for which your child(ren) may qualify.  For the following programs,\n we must have your permission to share your information.Your answers here will not change whether your children get free or reduced-price meals.", VerticalTextAlignment = TextAlignment.Center, TextType = TextType.Html, HorizontalOptions = LayoutOptions.StartAndExpand, Style = ((Style)Application.Current.Resources["minorLabelHTML"]), Padding = new Thickness(0, 0, 0, 0) };
                ParentStack.Children.Add(LabelInfo);

                ParentStack.Children.Add(new Label { ClassId = ctrl.Id.ToString(), Text = "Do you want school officials to share information from this Free/Reduced Meal Application with the following programs?", VerticalTextAlignment = TextAlignment.Center, TextType = TextType.Html, HorizontalOptions = LayoutOptions.StartAndExpand, Style = ((Style)Application.Current.Resources["minorLabelHTML"]), Padding = new Thickness(0, 5, 0, 0) });

                Grid g = GetBlankGrid(60, GridLength.Star);
                g.ClassId = ctrl.Id.ToString();
                g.Margin = new Thickness(ctrl.Indent ?? 0, PaddingTopDefault, 0, 0);
                int RowNo = 0;

                // `Id` is a string, so the order is by text, not by number. For example, ids "2"
                // and "10" come out as "10" then "2".
                foreach (var waiver in confidentiallyWaiverLookups.OrderBy(o => o.Id))
                {
                    Label progLable = new Label { ClassId = ctrl.Id.ToString(), Text = waiver.CodeDescription, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.StartAndExpand, Style = ((Style)Application.Current.Resources["minorLabelHTML"]), Padding = new Thickness(0, 0, 0, 0) };

                    // Student options appear only when more than one child is a student with
                    // `StudentID` above 0. Otherwise the "only these students" radio row is hidden
                    // and no checkbox rows are added.
                    bool showStudents = false;
                    if (application.Children != null && application.Children.Where(o=>o.IsStudent && o.StudentID > 0).Count() > 1)
                        showStudents = true;
                    else
                        showStudents = false;

                    g.Children.Add(progLable, 0, RowNo);
                    Grid.SetColumnSpan(progLable, 2);
                    g.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                    RowNo++;

                    StackLayout noStack = new StackLayout() { Orientation = StackOrientation.Horizontal };
                    StackLayout yesStack = new StackLayout() { Orientation = StackOrientation.Horizontal };
                    StackLayout yesWithStudentkStack = new StackLayout() { Orientation = StackOrientation.Horizontal, IsVisible = showStudents };

                    // All three radios for a waiver are created with the same waiver `Id`. Each is
                    // placed in its own stack on its own grid row, spanning both columns.
                    var rbtNo = GetRadio("No", waiver.Id, noStack);
                    var rbtYes = GetRadio("Yes", waiver.Id, yesStack);
                    var rbYesWithStudent = GetRadio("Yes, but only for these students", waiver.Id, yesWithStudentkStack);

                    g.Children.Add(noStack, 0, RowNo);
                    Grid.SetColumnSpan(noStack, 2);
                    g.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    RowNo++;
                    g.Children.Add(yesStack, 0, RowNo);
                    Grid.SetColumnSpan(yesStack, 2);
                    g.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    RowNo++;
                    g.Children.Add(yesWithStudentkStack, 0, RowNo);
                    Grid.SetColumnSpan(yesWithStudentkStack, 2);
                    g.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    RowNo++;

                    if (application.InfoSharing == null)
                    {
                        application.InfoSharing = new List<FreeReducedMealAppInfoSharing>();
                    }

                    // The entry is matched by its int `WaiverProgramID` printed as text. This
                    // matches only when `Id` is the plain decimal form of an int: "7" matches 7,
                    // but "07" or a non-numeric id, stored as 7 or 0, is never found by the
                    // lookups below.
                    if (!application.InfoSharing.Any(info => info.WaiverProgramID.ToString() == waiver.Id))
                    {
                        int ID = 0;
                        int WaiverID;

                        if(int.TryParse(waiver.Id, out WaiverID))
                            ID = WaiverID;

                        application.InfoSharing.Add(new FreeReducedMealAppInfoSharing()
                        {
                            WaiverProgramID = ID,
                            AppID = application.ID,
                            ProgramName = waiver.CodeDescription,
                            ID = Globals.getTempID(),
                            StudentIds = new List<int>(),
                            ShareWith = ""
                        });
                    }

                    // This restores the stored answer. `ToLower` lets "None", "ALL" and similar
                    // forms match, and any other value leaves every radio unchecked.
                    if (application.InfoSharing.Any(info => info.WaiverProgramID.ToString() == waiver.Id))
                    {
                        var infoSharing = application.InfoSharing.Where(data => data.WaiverProgramID.ToString() == waiver.Id).FirstOrDefault();

                        if (infoSharing.ShareWith.ToLower() == "none")
                        {
                            rbtNo.IsChecked = true;
                        }
                        else if (infoSharing.ShareWith.ToLower() == "all")
                        {
                            rbtYes.IsChecked = true;
                        }
                        else if (infoSharing.ShareWith.ToLower() == "selected")
                        {
                            rbYesWithStudent.IsChecked = true;
                        }
                    }

                    // Each radio handler writes its own `ShareWith` value and then broadcasts the
                    // change. It does nothing when no entry matches this waiver.
                    rbtNo.CheckedChanged += (object sender, CheckedChangedEventArgs e) =>
                    {
                        if (application.InfoSharing == null || application.InfoSharing.Where(data => data.WaiverProgramID.ToString() == waiver.Id).Count() == 0)
                        {
                            return;
                        }

                        application.InfoSharing.Where(data => data.WaiverProgramID.ToString() == waiver.Id).FirstOrDefault().ShareWith = "none";


                        MessagingCenter.Send(sender, EventMessage.SharingProgramOptionChanged);   
                    };

                    rbtYes.CheckedChanged += (object sender, CheckedChangedEventArgs e) =>
                    {
                        if (application.InfoSharing == null || application.InfoSharing.Where(data => data.WaiverProgramID.ToString() == waiver.Id).Count() == 0)
                        {
                            return;
                        }

                        application.InfoSharing.Where(data => data.WaiverProgramID.ToString() == waiver.Id).FirstOrDefault().ShareWith = "all";

                        MessagingCenter.Send(sender, EventMessage.SharingProgramOptionChanged);
                    };

                    rbYesWithStudent.CheckedChanged += (object sender, CheckedChangedEventArgs e) =>
                    {
                        if (application.InfoSharing == null || application.InfoSharing.Where(data => data.WaiverProgramID.ToString() == waiver.Id).Count() == 0)
                        {
                            return;
                        }

                        application.InfoSharing.Where(data => data.WaiverProgramID.ToString() == waiver.Id).FirstOrDefault().ShareWith = "selected";

                        MessagingCenter.Send(sender, EventMessage.SharingProgramOptionChanged);
                    };

                    // One checkbox row per student, including students without a `StudentID`, so
                    // the rows can exceed the count used for `showStudents`.
                    if (showStudents == true)
                    {
                        foreach (FreeReducedMealAppChild student in application.Children.Where(o=>o.IsStudent))
                        {
                            g.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                            RowNo++;
                            CheckBox cBox = GetCheckBox(ctrl.Id.ToString(), g, RowNo, student.FirstName + " " + (string.IsNullOrEmpty(student.MiddleName) ? "" : student.MiddleName + " ") + student.LastName, new Thickness(20, 0, 0, 0), false);
                            // Checkboxes are enabled only while "Yes, but only for these students"
                            // is checked. The broadcast handler below re-applies this after every
                            // radio change.
                            cBox.IsEnabled = rbYesWithStudent.IsChecked;

                            if (rbYesWithStudent.IsChecked)
                            {
                                if (application.InfoSharing.Any(info => info.WaiverProgramID.ToString() == waiver.Id))
                                {
                                    if (application.InfoSharing.Where(info => info.WaiverProgramID.ToString() == waiver.Id).FirstOrDefault().StudentIds == null)
                                    {
                                        application.InfoSharing.Where(info => info.WaiverProgramID.ToString() == waiver.Id).FirstOrDefault().StudentIds = new List<int>();
                                    }

                                    // The student key is `StudentID` when it has a value,
                                    // otherwise the child's `ID`. A student with `StudentID` 123
                                    // is stored as 123, and one with none is stored by `ID`.
                                    cBox.IsChecked = application.InfoSharing.Where(info => info.WaiverProgramID.ToString() == waiver.Id).FirstOrDefault().StudentIds.Contains(student.StudentID.HasValue ? student.StudentID.Value : student.ID);
                                }
                            }

                            // Adds or removes this student's key in `StudentIds`, without
                            // duplicates, and then picks the radio that matches the new list.
                            cBox.CheckedChanged += (object sender, CheckedChangedEventArgs e) =>
                            {
                                if (sender is CheckBox check)
                                {
                                    if (application.InfoSharing == null || !application.InfoSharing.Where(data => data.WaiverProgramID.ToString() == waiver.Id).Any())
                                    {
                                        return;
                                    }

                                    if (application.InfoSharing.Where(data => data.WaiverProgramID.ToString() == waiver.Id).FirstOrDefault().StudentIds == null)
                                        application.InfoSharing.Where(data => data.WaiverProgramID.ToString() == waiver.Id).FirstOrDefault().StudentIds = new List<int>();

                                    if (check.IsChecked)
                                    {
                                        if (!application.InfoSharing.Where(data => data.WaiverProgramID.ToString() == waiver.Id).FirstOrDefault().StudentIds.Contains(student.StudentID.HasValue ? student.StudentID.Value : student.ID))
                                        {
                                            application.InfoSharing.Where(data => data.WaiverProgramID.ToString() == waiver.Id).FirstOrDefault().StudentIds.Add(student.StudentID.HasValue ? student.StudentID.Value : student.ID);
                                        }
                                    }
                                    else
                                    {
                                        if (application.InfoSharing.Where(data => data.WaiverProgramID.ToString() == waiver.Id).FirstOrDefault().StudentIds.Contains(student.StudentID.HasValue ? student.StudentID.Value : student.ID))
                                        {
                                            application.InfoSharing.Where(data => data.WaiverProgramID.ToString() == waiver.Id).FirstOrDefault().StudentIds.Remove(student.StudentID.HasValue ? student.StudentID.Value : student.ID);
                                        }
                                    }

                                    // If 3 students exist, then 0 ticked selects No, 3 selects
                                    // Yes, and 1 or 2 select the per-student option. Checking a
                                    // radio fires its handler, which rewrites `ShareWith` and
                                    // broadcasts the change.
                                    if (application.InfoSharing.Where(data => data.WaiverProgramID.ToString() == waiver.Id).FirstOrDefault().StudentIds.Count == 0)
                                    {
                                        rbtNo.IsChecked = true;
                                    }
                                    else if (application.InfoSharing.Where(data => data.WaiverProgramID.ToString() == waiver.Id).FirstOrDefault().StudentIds.Count == application.Children.Where(data => data.IsStudent == true).Count())
                                    {
                                        rbtYes.IsChecked = true;
                                    }
                                    else
                                    {
                                        rbYesWithStudent.IsChecked = true;
                                    }


                                }
                            };

                            // Each checkbox registers a callback under this page for the shared
                            // message. Any radio change, on any waiver, refreshes every checkbox
                            // from its own waiver's entry.
                            MessagingCenter.Subscribe<Object>(this, EventMessage.SharingProgramOptionChanged, (sender) =>
                            {
                                // When no entry matches this waiver, the box is cleared and the
                                // refresh stops before reading `StudentIds`.
                                if (application.InfoSharing.Where(data => data.WaiverProgramID.ToString() == waiver.Id).Count() == 0)
                                {
                                    cBox.IsChecked = false;
                                    return;
                                }

                                if (application.InfoSharing.Any(data => data.WaiverProgramID.ToString() == waiver.Id) && application.InfoSharing.Where(data => data.WaiverProgramID.ToString() == waiver.Id).FirstOrDefault().StudentIds == null)
                                {
                                    application.InfoSharing.Where(data => data.WaiverProgramID.ToString() == waiver.Id).FirstOrDefault().StudentIds = new List<int>();
                                }

                                cBox.IsChecked = application.InfoSharing.Where(data => data.WaiverProgramID.ToString() == waiver.Id).FirstOrDefault().StudentIds.Contains(student.StudentID.HasValue ? student.StudentID.Value : student.ID);
                                cBox.IsEnabled = rbYesWithStudent.IsChecked;
                            });
                        }
                    }

                    // Adds one more empty auto-height row after each waiver's block, which
                    // separates it from the next waiver's title.
                    g.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    RowNo++;
                }

                ParentStack.Children.Add(g);
            }

            // This is reached in both the empty and the non-empty case, so the flag is always
            // cleared when the method returns normally.
            controlLoading = false;
        }
    }
}
