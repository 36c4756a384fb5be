/*
 * Builds two parts of the custom meal-application form: a "Yes, share with selected students"
 * option for the current waiver with one checkbox per child, and an income table whose rows can be
 * added while the form is open. Every edit writes straight into the in-memory application model
 * and sets IsDirty. The sharing section writes the waiver's InfoSharing entry, and the income
 * table writes a child or adult Income record chosen by currentPage.Order. The student checkboxes
 * learn about radio changes only through the SharingProgramOptionChanged message, which the
 * sharing radios elsewhere on the page also send. Income rows find their record by ID: the first
 * row uses the incomeRowID value at build time, and added rows use the incomeRowID field, which
 * each Add click advances.
 */
using ImageCircle.Forms.Plugin.Abstractions;
using Student360Mobile.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.Timers;

namespace Student360Mobile.Pages {
    public partial class FRMACustomForm : ContentPage {
        /// <summary>
        /// Appends to sectionsMain a radio for sharing with selected students, followed by a
        /// vertical list of every child with a checkbox. The checkboxes decide which IDs go into
        /// the waiver's InfoSharing.StudentIds. Both handlers look up the InfoSharing entry whose
        /// WaiverProgramID, as text, equals this.waiver.Id, and they expect that entry to exist.
        /// </summary>
        private void addInfoSharingOptions() {
            RadioButton rbYesWithStudent = new RadioButton {
                GroupName = this.application.SSN.ToString(),
                HorizontalOptions = LayoutOptions.Start
            };
            rbYesWithStudent.CheckedChanged += (sender, e) => {
                // The message is sent on every change, checked or unchecked, before the model is
                // touched. Each student checkbox subscribes to it below and re-reads
                // rbYesWithStudent.IsChecked, so deselecting this radio disables the boxes and may
                // untick them.
                MessagingCenter.Send<object, object>(this, EventMessage.SharingProgramOptionChanged, null);
                if (rbYesWithStudent.IsChecked) {
                    // Choosing this option stores "selected"; the "none" and "all" values come
                    // from the radios in setInfoSharingAndSignature.
                    this.application.InfoSharing.Where(o => o.WaiverProgramID.ToString() == this.waiver.Id).FirstOrDefault().ShareWith = "selected";
                    // Creates an empty list only when none exists, so IDs ticked earlier survive
                    // when the radio is selected again.
                    if (this.application.InfoSharing.Where(o => o.WaiverProgramID.ToString() == this.waiver.Id).FirstOrDefault().StudentIds == null) {
                        this.application.InfoSharing.Where(o => o.WaiverProgramID.ToString() == this.waiver.Id).FirstOrDefault().StudentIds = new List<int>();
                    }
                }
                this.IsDirty = true;
            };
            // The label text is "Yes. ", then shareMyInfoHlp, then the waiver name, joined with no
            // separator added between them.
            String text = "Yes. ";
            text += Language.shareMyInfoHlp;
            text += this.waiver.Name;
            Label sharinglabel = createStarLabel(text);
            text = Language.studentsToShare;
            Label studenttitle = createStarLabel(text);
            StackLayout layout = new StackLayout {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Children = {
                    rbYesWithStudent,
                    sharinglabel
                }
            };

            StackLayout namesLayout = new StackLayout {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Vertical
            };
            List<View> viewn = new List<View>();
            viewn.Add(studenttitle);
            // One row is built per entry in application.Children; with no children only the title
            // label appears.
            foreach (var student in this.application.Children) {
                CheckBox cBox = new CheckBox {
                    HorizontalOptions = LayoutOptions.Center
                };

                /* this event fires whenever the checkbox is pressed*/
                cBox.CheckedChanged += (sender, e) => {
                    // Every tick or untick marks the form dirty, including unticks caused by the
                    // message subscription below.
                    this.IsDirty = true;
                    if (cBox.IsChecked) {
                        if (this.application.InfoSharing.Where(o => o.WaiverProgramID.ToString() == this.waiver.Id).FirstOrDefault().StudentIds == null) {
                            this.application.InfoSharing.Where(o => o.WaiverProgramID.ToString() == this.waiver.Id).FirstOrDefault().StudentIds = new List<int>();
                        }
                        // The key is StudentID when it has a value, otherwise the child record's
                        // own ID. Removal uses the same expression, so a child is added and
                        // removed under one key. The Contains check keeps each ID at most once;
                        // for example, ticking, unticking and ticking again still leaves a single
                        // entry.
                        if (!this.application.InfoSharing.Where(o => o.WaiverProgramID.ToString() == this.waiver.Id).FirstOrDefault().StudentIds.Contains(student.StudentID ?? student.ID)) {
                            this.application.InfoSharing.Where(o => o.WaiverProgramID.ToString() == this.waiver.Id).FirstOrDefault().StudentIds.Add(student.StudentID ?? student.ID);
                        }
                    }
                    else {
                        if (this.application.InfoSharing.Where(o => o.WaiverProgramID.ToString() == this.waiver.Id).FirstOrDefault().StudentIds != null) {
                            if (this.application.InfoSharing.Where(o => o.WaiverProgramID.ToString() == this.waiver.Id).FirstOrDefault().StudentIds.Contains(student.StudentID ?? student.ID)) {
                                this.application.InfoSharing.Where(o => o.WaiverProgramID.ToString() == this.waiver.Id).FirstOrDefault().StudentIds.Remove(student.StudentID ?? student.ID);
                            }
                        }
                        // When the last ID is removed, the list is set back to null, so "no
                        // students chosen" is stored as null rather than as an empty list.
                        if (this.application.InfoSharing.Where(o => o.WaiverProgramID.ToString() == this.waiver.Id).FirstOrDefault().StudentIds.Count == 0) {
                            this.application.InfoSharing.Where(o => o.WaiverProgramID.ToString() == this.waiver.Id).FirstOrDefault().StudentIds = null;
                        }
                    }
                };
                // Each checkbox adds its own subscription with this page as subscriber. On every
                // SharingProgramOptionChanged message, the box's enabled state follows the radio.
                MessagingCenter.Subscribe<object, object>(this, EventMessage.SharingProgramOptionChanged, (sender, args) => {
                    cBox.IsEnabled = rbYesWithStudent.IsChecked;
                    // While controlLoading is true, disabling leaves IsChecked as it is. Once it
                    // is false, a disabled box is unticked, which runs the CheckedChanged handler
                    // above and drops that student's ID from StudentIds.
                    if (!this.controlLoading && !cBox.IsEnabled) {
                        cBox.IsChecked = false;
                    }
                });
                
                // The starting state is set directly, because no message has arrived yet for this
                // checkbox.
                cBox.IsEnabled = rbYesWithStudent.IsChecked;
                Label studentNamelabel = null;
                // With a linked Student record that has a username, the label reads "First Last
                // (username)" from that record. Otherwise it uses the child entry's own first and
                // last names.
                if (student.Student != null && !String.IsNullOrEmpty(student.Student.Username)) {
                    studentNamelabel = createStarLabelOneLine(student.Student.FirstName + " " + student.Student.LastName + " (" + student.Student.Username + ")");
                }
                else {
                    studentNamelabel = createStarLabelOneLine(student.FirstName + " " + student.LastName);
                }
                studentNamelabel.VerticalTextAlignment = TextAlignment.Center;
                studentNamelabel.HorizontalOptions = LayoutOptions.StartAndExpand;

                StackLayout studentLayout = new StackLayout {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    Orientation = StackOrientation.Horizontal,
                    Children = {
                        cBox,
                        studentNamelabel
                    }
                };
                viewn.Add(studentLayout);
            }
            // The title comes first, then one horizontal checkbox-and-name row per child, in the
            // order of application.Children.
            foreach (View v in viewn) { namesLayout.Children.Add(v); }
            layout.Spacing = 15;
            // An empty Grid shifted 20 units down is added ahead of the radio row. The sections
            // then appear in this order: spacer, radio row, student list.
            sectionsMain.Children.Add(new Grid { TranslationY = 20 });
            this.sectionsMain.Children.Add(layout);
            this.sectionsMain.Children.Add(namesLayout);
        }
        /// <summary>
        /// Styles the label passed in and returns that same instance, so the caller's variable and
        /// the return value are one object.
        /// </summary>
        private Label getFrequencyLabel(Label FrequencyLabel1) {
            FrequencyLabel1.Text = Language.frequency;
            FrequencyLabel1.FontAttributes = FontAttributes.Bold;
            FrequencyLabel1.Style = (Style)Application.Current.Resources["labelTextWhiteStyle2"];
            FrequencyLabel1.FontSize = 12;
            FrequencyLabel1.HorizontalTextAlignment = TextAlignment.Start;
            FrequencyLabel1.VerticalTextAlignment = TextAlignment.Center;
            return FrequencyLabel1;
        }
        /// <summary>
        /// Adds the first income row to TableJobs: hours, per, frequency and amount boxes. It also
        /// adds an Add button that appends further rows and a hidden Remove button. Edits go to the
        /// child income record when currentPage.Order is 11 and to the adult record when it is 14
        /// to 20; on any other page the controls change but nothing is stored. The caller must have
        /// added a Label as the last child of TableJobs, because it becomes the first row's job
        /// type label.
        /// </summary>
        private void createIncomeTable9Patch (String ButtonText, String JobTypeText, StackLayout TableJobs, int IncomeTypeId) {
            Label FrequencyLabel1 = new Label();
            // frequencyActionSheet is a captured local. The Add handler and the per-picker handler
            // reassign it, and the frequency action sheet shows whichever list was assigned last.
            List<string> frequencyActionSheet = getFrequencyActionSheet();
            FrequencyLabel1 = getFrequencyLabel(FrequencyLabel1);
            Label PerHoursLabel = new Label();

            // Child index 1 of each box is its input control. It is cast below to Entry for the
            // hours, frequency and amount boxes and to Picker for the per box. BoxPer and
            // BoxFrequency also receive the current child count of TableJobs.
            StackLayout BoxHours = createPickerBoxFor9Patch(Language.hours, "0", false, true);
            StackLayout BoxPer = createPickerBoxFor9Patch(Language.perHourPer, "-----", false, true, TableJobs.Children.Count);
            StackLayout BoxFrequency = createPickerBoxFor9Patch("", "-----", false, true, TableJobs.Children.Count);
            StackLayout BoxAmount = createPickerBoxFor9Patch(Language.totalAmount, "0.00", true, false);

            Entry AmountEntry = (Entry)BoxAmount.Children[1];
            // Snapshot of incomeRowID when the table is built. The first row's amount handler
            // keeps targeting that record even after Add clicks move incomeRowID on.
            var firstRowID = incomeRowID;

            // On Completed, a parsable value is rewritten with two decimals; for example, "12.5"
            // becomes "12.50". Text that fails to parse is left as typed.
            AmountEntry.Completed += (s, e) => {
                decimal parseAmount;
                if (decimal.TryParse(AmountEntry.Text, out parseAmount)) {
                    AmountEntry.Text = String.Format("{0:f2}", parseAmount);
                }
            };

            // On focus, the value becomes its absolute value with two decimals; for example, "-3"
            // becomes "3.00". Setting Text fires TextChanged, so the stored Amount becomes the
            // positive value too.
            AmountEntry.Focused += (s, e) => {
                decimal parseAmount;
                if (decimal.TryParse(AmountEntry.Text, out parseAmount)) {
                    parseAmount = Math.Abs(parseAmount);
                    AmountEntry.Text = parseAmount.ToString("F2");
                }
            };
            // Parsable text is stored as the record's Amount and empty text stores null. Non-empty
            // text that fails to parse, such as "1.2.", leaves the stored Amount unchanged.
            AmountEntry.TextChanged += (s, e) => {
                this.IsDirty = true;
                decimal parseAmount;
                if (decimal.TryParse(AmountEntry.Text, out parseAmount)) {
                    // Order 11 addresses the current child's income entry matched by IncomeTypeId,
                    // child ID and row ID. Orders 14 to 20 address the current adult's entry
                    // matched by the incomeSubTypeId field rather than by the IncomeTypeId
                    // parameter.
                    if (this.currentPage.Order == 11) {
                        this.application.Children.Where(o => o.ID == this.currentChild.ID).FirstOrDefault().Income.Where(o => o.ChildIncomeTypeID == IncomeTypeId && o.ChildID == this.currentChild.ID && o.ID == firstRowID).FirstOrDefault().Amount = parseAmount;
                    }
                    else if (this.currentPage.Order == 14 || this.currentPage.Order == 15 || this.currentPage.Order == 16 || this.currentPage.Order == 17 || this.currentPage.Order == 18 || this.currentPage.Order == 19 || this.currentPage.Order == 20) {
                        this.application.Adults.Where(o => o.ID == this.currentAdult.ID).FirstOrDefault().Income.Where(o => o.AdultIncomeSubTypeID == incomeSubTypeId && o.AdultID == this.currentAdult.ID && o.ID == firstRowID).FirstOrDefault().Amount = parseAmount;
                    }
                }
                else if (String.IsNullOrEmpty(AmountEntry.Text)) {
                    if (this.currentPage.Order == 11) {
                        this.application.Children.Where(o => o.ID == this.currentChild.ID).FirstOrDefault().Income.Where(o => o.ChildIncomeTypeID == IncomeTypeId && o.ChildID == this.currentChild.ID && o.ID == firstRowID).FirstOrDefault().Amount = null;
                    }
                    else if (this.currentPage.Order == 14 || this.currentPage.Order == 15 || this.currentPage.Order == 16 || this.currentPage.Order == 17 || this.currentPage.Order == 18 || this.currentPage.Order == 19 || this.currentPage.Order == 20) {
                        this.application.Adults.Where(o => o.ID == this.currentAdult.ID).FirstOrDefault().Income.Where(o => o.AdultIncomeSubTypeID == incomeSubTypeId && o.AdultID == this.currentAdult.ID && o.ID == firstRowID).FirstOrDefault().Amount = null;
                    }
                }
            };

            Button AddButton = createAddButton(TableJobs);

            Grid.SetRow(AddButton, 4);
            // The Add button goes into TableJobs before the first row's boxes, so those boxes
            // follow it in Children.
            TableJobs.Children.Add(AddButton);
            // Each click creates a new income record and a new set of row controls. The controls
            // reach TableJobs only after the awaited frequency lookup below returns.
            AddButton.Clicked += async (s, e) => {
                this.IsDirty = true;
                // Taken before anything is added, so the new row's grid rows are offset by the
                // current child count.
                int itemPosition = TableJobs.Children.Count;
                if (this.currentPage.Order == 11) {
                    // The new record's ID is one above the highest existing ID in that person's
                    // Income list; for example, IDs 3 and 7 give 8. The value is also stored in
                    // incomeRowID, which the handlers of every added row read at the moment they
                    // run.
                    var max = this.application.Children.Where(o => o.ID == this.currentChild.ID).FirstOrDefault().Income.Max(x => x.ID);
                    incomeRowID = max + 1;
                    this.application.Children.Where(o => o.ID == this.currentChild.ID).FirstOrDefault().Income.Add(new FreeReducedMealAppChildIncome {
                        ChildID = this.currentChild.ID,
                        ChildIncomeTypeID = IncomeTypeId,
                        ID = incomeRowID
                    });
                }
                else if (currentPage.Order == 14 || currentPage.Order == 15 || currentPage.Order == 16 || currentPage.Order == 17 || currentPage.Order == 18 || currentPage.Order == 19 || currentPage.Order == 20) {
                    var max = this.application.Adults.Where(o => o.ID == this.currentAdult.ID).FirstOrDefault().Income.Max(x => x.ID);
                    incomeRowID = max + 1;
                    this.application.Adults.Where(o => o.ID == this.currentAdult.ID).FirstOrDefault().Income.Add(new FreeReducedMealAppAdultIncome {
                        AdultID = this.currentAdult.ID,
                        AdultIncomeSubTypeID = incomeSubTypeId,
                        ID = incomeRowID
                    });
                }
                Label JobTypeLabel = getJobTypeLabel(JobTypeText);

                // New boxes are assigned to the method's own BoxHours, BoxPer, BoxFrequency and
                // BoxAmount variables. The first row's boxes are already in TableJobs and keep
                // their handlers.
                BoxHours = createPickerBoxFor9Patch(Language.hours, "0", false, true);
                BoxPer = createPickerBoxFor9Patch(Language.perHourPer, "-----", false, true, TableJobs.Children.Count);
                BoxFrequency = createPickerBoxFor9Patch("", "-----", false, true, TableJobs.Children.Count);
                BoxAmount = createPickerBoxFor9Patch(Language.totalAmount, "0.00", true, false);
                StackLayout BoxWho = createPickerWho("Parent/Guardian", true);

                // Example: with 7 children in TableJobs at the click, the label goes to row 15,
                // hours and per to row 16, frequency to row 17 and amount to row 18.
                Grid.SetRow(JobTypeLabel, itemPosition + 8);
                Grid.SetColumn(JobTypeLabel, 0);
                Grid.SetColumnSpan(JobTypeLabel, 2);

                Grid.SetRow(BoxHours, itemPosition + 9);
                Grid.SetColumn(BoxHours, 0);

                Grid.SetRow(BoxPer, itemPosition + 9);
                Grid.SetColumn(BoxPer, 1);

                Grid.SetRow(BoxFrequency, itemPosition + 10);
                Grid.SetColumn(BoxFrequency, 0);
                Grid.SetColumnSpan(BoxFrequency, 2);

                Grid.SetRow(BoxAmount, itemPosition + 11);
                Grid.SetColumn(BoxAmount, 1);

                // Starts empty rather than "0.00". Unlike the first row's amount field, it has no
                // Completed handler that reformats the text.
                Entry AmountModif = (Entry)BoxAmount.Children[1];
                AmountModif.Text = null;
                AmountModif.Focused += (s2, e2) => {
                    decimal parseAmount;
                    if (decimal.TryParse(AmountModif.Text, out parseAmount)) {
                        parseAmount = Math.Abs(parseAmount);
                        AmountModif.Text = parseAmount.ToString("F2");
                    }
                };

                // Follows the same parse-or-null rule as the first row, but the record is chosen
                // by the incomeRowID field at the time of the edit.
                AmountModif.TextChanged += (s2, e2) => {
                    decimal parseAmount;
                    if (decimal.TryParse(AmountModif.Text, out parseAmount)) {
                        if (this.currentPage.Order == 11) {
                            this.application.Children.Where(o => o.ID == this.currentChild.ID).FirstOrDefault().Income.Where(o => o.ChildIncomeTypeID == IncomeTypeId && o.ChildID == this.currentChild.ID && o.ID == incomeRowID).FirstOrDefault().Amount = parseAmount;
                        }
                        else if (currentPage.Order == 14 || currentPage.Order == 15 || currentPage.Order == 16 || currentPage.Order == 17 || currentPage.Order == 18 || currentPage.Order == 19 || currentPage.Order == 20) {
                            this.application.Adults.Where(o => o.ID == this.currentAdult.ID).FirstOrDefault().Income.Where(o => o.AdultIncomeSubTypeID == incomeSubTypeId && o.AdultID == this.currentAdult.ID && o.ID == incomeRowID).FirstOrDefault().Amount = parseAmount;
                        }
                    }
                    else if (String.IsNullOrEmpty(AmountModif.Text)) {
                        if (this.currentPage.Order == 11) {
                            this.application.Children.Where(o => o.ID == this.currentChild.ID).FirstOrDefault().Income.Where(o => o.ChildIncomeTypeID == IncomeTypeId && o.ChildID == this.currentChild.ID && o.ID == incomeRowID).FirstOrDefault().Amount = null;
                        }
                        else if (currentPage.Order == 14 || currentPage.Order == 15 || currentPage.Order == 16 || currentPage.Order == 17 || currentPage.Order == 18 || currentPage.Order == 19 || currentPage.Order == 20) {
                            this.application.Adults.Where(o => o.ID == this.currentAdult.ID).FirstOrDefault().Income.Where(o => o.AdultIncomeSubTypeID == incomeSubTypeId && o.AdultID == this.currentAdult.ID && o.ID == incomeRowID).FirstOrDefault().Amount = null;
                        }
                    }
                };

                if (this.currentPage.Order == 11) {
                    // The option list is fetched with a width taken from TableJobs: its full
                    // WidthRequest minus 30 on page 11, or half of it minus 30 elsewhere. A
                    // WidthRequest of 400 gives 370 or 170. The sponsor frame's type and the
                    // frequency frame's value are also passed; both frames are found by name and
                    // cast to customForms.
                    frequencyActionSheet = await this.application.getStudentIncomeFrequency(TableJobs.WidthRequest - 30, ((customForms)this.FindByName("frma_sponsor_frame")).getType(), ((customForms)this.FindByName("frma_frequency_frame")).getVal());
                }
                else {
                    frequencyActionSheet = await this.application.getStudentIncomeFrequency(((TableJobs.WidthRequest / 2) - 30), ((customForms)this.FindByName("frma_sponsor_frame")).getType(), ((customForms)this.FindByName("frma_frequency_frame")).getVal());
                }
                Entry FrequencyEntry = (Entry)BoxFrequency.Children[1];
                FrequencyEntry.Text = null;
                // The entry is never typed into. Focus is dropped at once, and an action sheet of
                // the current frequencyActionSheet options opens on the main thread.
                FrequencyEntry.Focused += (s1, e1) => {
                    FrequencyEntry.Unfocus();
                    MainThread.BeginInvokeOnMainThread(async () => {
                        string action = await DisplayActionSheet(Language.selectFrecuency, Language._cancel, null, frequencyActionSheet.ToArray());
                        // Any answer other than the cancel text becomes the entry's text and the
                        // record's Frequency.
                        if (action != Language._cancel) {
                            FrequencyEntry.Text = action;
                            if (this.currentPage.Order == 11) {
                                this.application.Children.Where(o => o.ID == this.currentChild.ID).FirstOrDefault().Income.Where(o => o.ChildIncomeTypeID == IncomeTypeId && o.ChildID == this.currentChild.ID && o.ID == incomeRowID).FirstOrDefault().Frequency = FrequencyEntry.Text;
                            }
                            else if (currentPage.Order == 14 || currentPage.Order == 15 || currentPage.Order == 16 || currentPage.Order == 17 || currentPage.Order == 18 || currentPage.Order == 19 || currentPage.Order == 20) {
                                this.application.Adults.Where(o => o.ID == this.currentAdult.ID).FirstOrDefault().Income.Where(o => o.AdultIncomeSubTypeID == incomeSubTypeId && o.AdultID == this.currentAdult.ID && o.ID == incomeRowID).FirstOrDefault().Frequency = FrequencyEntry.Text;
                            }
                        }
                    });
                };

                // Only empty text is handled here, where it stores null. Non-empty values are
                // stored by the focus handler above, so this covers clearing, such as the
                // per-picker handler setting Text to null.
                FrequencyEntry.TextChanged += (sender, args) => {
                    this.IsDirty = true;
                    if (String.IsNullOrEmpty(FrequencyEntry.Text)) {
                        if (this.currentPage.Order == 11) {
                            this.application.Children.Where(o => o.ID == this.currentChild.ID).FirstOrDefault().Income.Where(o => o.ChildIncomeTypeID == IncomeTypeId && o.ChildID == this.currentChild.ID && o.ID == incomeRowID).FirstOrDefault().Frequency = null;
                        }
                        else if (currentPage.Order == 14 || currentPage.Order == 15 || currentPage.Order == 16 || currentPage.Order == 17 || currentPage.Order == 18 || currentPage.Order == 19 || currentPage.Order == 20) {
                            this.application.Adults.Where(o => o.ID == this.currentAdult.ID).FirstOrDefault().Income.Where(o => o.AdultIncomeSubTypeID == incomeSubTypeId && o.AdultID == this.currentAdult.ID && o.ID == incomeRowID).FirstOrDefault().Frequency = null;
                        }
                    }
                };

                var pickerPer = (Picker)BoxPer.Children[1];
                // The frequency and amount entries take the per picker's WidthRequest.
                FrequencyEntry.WidthRequest = pickerPer.WidthRequest;
                AmountModif.WidthRequest = pickerPer.WidthRequest;

                Entry HoursEntry = (Entry)BoxHours.Children[1];
                HoursEntry.Text = null;
                HoursEntry.Focused += (s2, e2) => {
                    decimal parseAmount;
                    if (decimal.TryParse(HoursEntry.Text, out parseAmount)) {
                        parseAmount = Math.Abs(parseAmount);
                        HoursEntry.Text = parseAmount.ToString("F2");
                    }
                };

                // Hours follow the amount pattern: parsable text goes to HoursAmount, empty text
                // stores null, and other text leaves it unchanged. Focusing turns a negative value
                // positive.
                HoursEntry.TextChanged += (sender, args) => {
                    this.IsDirty = true;
                    decimal parseAmount;
                    if (decimal.TryParse(HoursEntry.Text, out parseAmount)) {
                        if (this.currentPage.Order == 11) {
                            this.application.Children.Where(o => o.ID == this.currentChild.ID).FirstOrDefault().Income.Where(o => o.ChildIncomeTypeID == IncomeTypeId && o.ChildID == this.currentChild.ID && o.ID == incomeRowID).FirstOrDefault().HoursAmount = parseAmount;
                        }
                        else if (currentPage.Order == 14 || currentPage.Order == 15 || currentPage.Order == 16 || currentPage.Order == 17 || currentPage.Order == 18 || currentPage.Order == 19 || currentPage.Order == 20) {
                            this.application.Adults.Where(o => o.ID == this.currentAdult.ID).FirstOrDefault().Income.Where(o => o.AdultIncomeSubTypeID == incomeSubTypeId && o.AdultID == this.currentAdult.ID && o.ID == incomeRowID).FirstOrDefault().HoursAmount = parseAmount;
                        }
                    }
                    else if (String.IsNullOrEmpty(HoursEntry.Text)) {
                        if (this.currentPage.Order == 11) {
                            this.application.Children.Where(o => o.ID == this.currentChild.ID).FirstOrDefault().Income.Where(o => o.ChildIncomeTypeID == IncomeTypeId && o.ChildID == this.currentChild.ID && o.ID == incomeRowID).FirstOrDefault().HoursAmount = null;
                        }
                        else if (currentPage.Order == 14 || currentPage.Order == 15 || currentPage.Order == 16 || currentPage.Order == 17 || currentPage.Order == 18 || currentPage.Order == 19 || currentPage.Order == 20) {
                            this.application.Adults.Where(o => o.ID == this.currentAdult.ID).FirstOrDefault().Income.Where(o => o.AdultIncomeSubTypeID == incomeSubTypeId && o.AdultID == this.currentAdult.ID && o.ID == incomeRowID).FirstOrDefault().HoursAmount = null;
                        }
                    }
                };

                // This is the same Picker instance as pickerPer above. SelectedIndex -1 shows no
                // selection until the user picks one.
                var pickerPerModif = (Picker)BoxPer.Children[1];
                pickerPerModif.SelectedIndex = -1;
                ((Picker)pickerPerModif).SelectedIndexChanged += async (sender, args) => {
                    // The option list is reloaded using the picker's rendered Width minus 40; for
                    // example, a picker 150 wide asks for 110.
                    if (pickerPerModif.SelectedItem?.ToString() == Language.hours) {
                        frequencyActionSheet = await this.application.getStudentIncomeFrequency(pickerPerModif.Width - 40, ((customForms)this.FindByName("frma_sponsor_frame")).getType(), ((customForms)this.FindByName("frma_frequency_frame")).getVal());
                    }
                    else {
                        frequencyActionSheet = await this.application.getStudentIncomeFrequency(pickerPerModif.Width - 40, ((customForms)this.FindByName("frma_sponsor_frame")).getType(), ((customForms)this.FindByName("frma_frequency_frame")).getVal());
                    }
                    this.IsDirty = true;
                    // Changing the unit resets hours and frequency. The entries are cleared, which
                    // makes their TextChanged handlers store null, and the record's HoursAmount
                    // and Frequency are also set to null directly.
                    HoursEntry.Text = null;
                    FrequencyEntry.Text = null;
                    if (this.currentPage.Order == 11) {
                        this.application.Children.Where(o => o.ID == this.currentChild.ID).FirstOrDefault().Income.Where(o => o.ChildIncomeTypeID == IncomeTypeId && o.ChildID == this.currentChild.ID && o.ID == incomeRowID).FirstOrDefault().HoursAmount = null;
                        this.application.Children.Where(o => o.ID == this.currentChild.ID).FirstOrDefault().Income.Where(o => o.ChildIncomeTypeID == IncomeTypeId && o.ChildID == this.currentChild.ID && o.ID == incomeRowID).FirstOrDefault().Frequency = null;
                    }
                    else if (currentPage.Order == 14 || currentPage.Order == 15 || currentPage.Order == 16 || currentPage.Order == 17 || currentPage.Order == 18 || currentPage.Order == 19 || currentPage.Order == 20) {
                        this.application.Adults.Where(o => o.ID == this.currentAdult.ID).FirstOrDefault().Income.Where(o => o.AdultIncomeSubTypeID == incomeSubTypeId && o.AdultID == this.currentAdult.ID && o.ID == incomeRowID).FirstOrDefault().HoursAmount = null;
                        this.application.Adults.Where(o => o.ID == this.currentAdult.ID).FirstOrDefault().Income.Where(o => o.AdultIncomeSubTypeID == incomeSubTypeId && o.AdultID == this.currentAdult.ID && o.ID == incomeRowID).FirstOrDefault().Frequency = null;
                    }
                    // invalidHours is a page field. It is reset before awaiting the alert, so one
                    // raised flag produces one alert.
                    if (this.invalidHours) {
                        this.invalidHours = false;
                        await DisplayAlert(this.invalidTitle, this.invalidText, this.invalidOk);
                    }
                };

                // Each WidthRequest change makes the layout measure again. The +1 and -1 around
                // the inserts leave the width where it was.
                TableJobs.WidthRequest += 1;

                // The new row's views go after whatever is currently last in TableJobs, with the
                // job type label added last.
                TableJobs.Children.Add(BoxHours);
                TableJobs.Children.Add(BoxPer);
                TableJobs.Children.Add(BoxFrequency);
                TableJobs.Children.Add(BoxAmount);
                TableJobs.Children.Add(JobTypeLabel);
                TableJobs.WidthRequest -= 1;
            };
            // At this point AddButton is the last child, so Count - 2 is the view the caller added
            // just before this call. The cast throws if that view is not a Label.
            Label JobTypeLabel1 = (Label)TableJobs.Children[TableJobs.Children.Count - 2];

            // The first row uses fixed rows 8 to 11, the same layout as added rows with an offset
            // of zero.
            Grid.SetRow(JobTypeLabel1, 8);
            Grid.SetColumn(JobTypeLabel1, 0);
            Grid.SetColumnSpan(JobTypeLabel1, 2);

            Grid.SetRow(BoxHours, 9);
            Grid.SetColumn(BoxHours, 0);

            Grid.SetRow(BoxPer, 9);
            Grid.SetColumn(BoxPer, 1);

            Grid.SetRow(BoxFrequency, 10);
            Grid.SetColumn(BoxFrequency, 0);
            Grid.SetColumnSpan(BoxFrequency, 2);

            Grid.SetRow(BoxAmount, 11);
            Grid.SetColumn(BoxAmount, 1);

            // These boxes are added after AddButton. The Remove handler later re-adds AddButton to
            // move it to the end.
            TableJobs.Children.Add(BoxHours);
            TableJobs.Children.Add(BoxPer);
            TableJobs.Children.Add(BoxFrequency);
            TableJobs.Children.Add(BoxAmount);

            FrequencyLabel1.Style = (Style)Application.Current.Resources["labelTextWhiteStyle2"];
            PerHoursLabel.Style = (Style)Application.Current.Resources["labelTextWhiteStyle"];

            Button RemoveButton = createRemoveButton(TableJobs);
            // Clears fields of the record whose ID equals the current incomeRowID, depending on
            // the row kind. IncomeTypeId 4 clears CanceledVacationJob and statusDetails clears
            // Description. jobDetails and any other unlisted text clear HoursAmount and Frequency,
            // and statusMilitary clears nothing. Amount is cleared in every case at the end.
            RemoveButton.Clicked += (s, e) => {
                this.IsDirty = true;
                if (IncomeTypeId == 4) {
                    if (this.currentPage.Order == 11) {
                        this.application.Children.Where(o => o.ID == this.currentChild.ID).FirstOrDefault().Income.Where(o => o.ChildIncomeTypeID == IncomeTypeId && o.ChildID == this.currentChild.ID && o.ID == incomeRowID).FirstOrDefault().CanceledVacationJob = null;
                    }
                    else if (currentPage.Order == 14 || currentPage.Order == 15 || currentPage.Order == 16 || currentPage.Order == 17 || currentPage.Order == 18 || currentPage.Order == 19 || currentPage.Order == 20) {
                        this.application.Adults.Where(o => o.ID == this.currentAdult.ID).FirstOrDefault().Income.Where(o => o.AdultIncomeSubTypeID == incomeSubTypeId && o.AdultID == this.currentAdult.ID && o.ID == incomeRowID).FirstOrDefault().CanceledVacationJob = null;
                    }
                }
                else if (ButtonText == Language.statusDetails) {
                    if (this.currentPage.Order == 11) {
                        this.application.Children.Where(o => o.ID == this.currentChild.ID).FirstOrDefault().Income.Where(o => o.ChildIncomeTypeID == IncomeTypeId && o.ChildID == this.currentChild.ID && o.ID == incomeRowID).FirstOrDefault().Description = null;
                    }
                    else if (currentPage.Order == 14 || currentPage.Order == 15 || currentPage.Order == 16 || currentPage.Order == 17 || currentPage.Order == 18 || currentPage.Order == 19 || currentPage.Order == 20) {
                        this.application.Adults.Where(o => o.ID == this.currentAdult.ID).FirstOrDefault().Income.Where(o => o.AdultIncomeSubTypeID == incomeSubTypeId && o.AdultID == this.currentAdult.ID && o.ID == incomeRowID).FirstOrDefault().Description = null;
                    }
                }
                else if (ButtonText == Language.jobDetails) {
                    if (this.currentPage.Order == 11) {
                        this.application.Children.Where(o => o.ID == this.currentChild.ID).FirstOrDefault().Income.Where(o => o.ChildIncomeTypeID == IncomeTypeId && o.ChildID == this.currentChild.ID && o.ID == incomeRowID).FirstOrDefault().HoursAmount = null;
                        this.application.Children.Where(o => o.ID == this.currentChild.ID).FirstOrDefault().Income.Where(o => o.ChildIncomeTypeID == IncomeTypeId && o.ChildID == this.currentChild.ID && o.ID == incomeRowID).FirstOrDefault().Frequency = null;
                    }
                    else if (currentPage.Order == 14 || currentPage.Order == 15 || currentPage.Order == 16 || currentPage.Order == 17 || currentPage.Order == 18 || currentPage.Order == 19 || currentPage.Order == 20) {
                        this.application.Adults.Where(o => o.ID == this.currentAdult.ID).FirstOrDefault().Income.Where(o => o.AdultIncomeSubTypeID == incomeSubTypeId && o.AdultID == this.currentAdult.ID && o.ID == incomeRowID).FirstOrDefault().HoursAmount = null;
                        this.application.Adults.Where(o => o.ID == this.currentAdult.ID).FirstOrDefault().Income.Where(o => o.AdultIncomeSubTypeID == incomeSubTypeId && o.AdultID == this.currentAdult.ID && o.ID == incomeRowID).FirstOrDefault().Frequency = null;
                    }
                }
                else if (ButtonText == Language.statusMilitary) {

                }
                else {
                    if (this.currentPage.Order == 11) {
                        this.application.Children.Where(o => o.ID == this.currentChild.ID).FirstOrDefault().Income.Where(o => o.ChildIncomeTypeID == IncomeTypeId && o.ChildID == this.currentChild.ID && o.ID == incomeRowID).FirstOrDefault().HoursAmount = null;
                        this.application.Children.Where(o => o.ID == this.currentChild.ID).FirstOrDefault().Income.Where(o => o.ChildIncomeTypeID == IncomeTypeId && o.ChildID == this.currentChild.ID && o.ID == incomeRowID).FirstOrDefault().Frequency = null;
                    }
                    else if (currentPage.Order == 14 || currentPage.Order == 15 || currentPage.Order == 16 || currentPage.Order == 17 || currentPage.Order == 18 || currentPage.Order == 19 || currentPage.Order == 20) {
                        this.application.Adults.Where(o => o.ID == this.currentAdult.ID).FirstOrDefault().Income.Where(o => o.AdultIncomeSubTypeID == incomeSubTypeId && o.AdultID == this.currentAdult.ID && o.ID == incomeRowID).FirstOrDefault().HoursAmount = null;
                        this.application.Adults.Where(o => o.ID == this.currentAdult.ID).FirstOrDefault().Income.Where(o => o.AdultIncomeSubTypeID == incomeSubTypeId && o.AdultID == this.currentAdult.ID && o.ID == incomeRowID).FirstOrDefault().Frequency = null;
                    }
                };
                TableJobs.WidthRequest += 2;
                // Removing and re-adding AddButton moves it to the end of TableJobs.Children.
                TableJobs.Children.Remove(AddButton);
                TableJobs.Children.Add(AddButton);
                if (this.currentPage.Order == 11) {
                    this.application.Children.Where(o => o.ID == this.currentChild.ID).FirstOrDefault().Income.Where(o => o.ChildIncomeTypeID == IncomeTypeId && o.ChildID == this.currentChild.ID && o.ID == incomeRowID).FirstOrDefault().Amount = null;
                }
                else if (currentPage.Order == 14 || currentPage.Order == 15 || currentPage.Order == 16 || currentPage.Order == 17 || currentPage.Order == 18 || currentPage.Order == 19 || currentPage.Order == 20) {
                    this.application.Adults.Where(o => o.ID == this.currentAdult.ID).FirstOrDefault().Income.Where(o => o.AdultIncomeSubTypeID == incomeSubTypeId && o.AdultID == this.currentAdult.ID && o.ID == incomeRowID).FirstOrDefault().Amount = null;
                }
            };

            TableJobs.WidthRequest += 2;
            // The Remove button starts hidden and is the last view this method adds to TableJobs.
            RemoveButton.IsVisible = false;
            TableJobs.Children.Add(RemoveButton);

        }
    }
}
