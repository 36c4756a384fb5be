/*
 * Drives the page that edits non-resident families in the registration packet. A picker selects
 * one family, the students tied to it are drawn as a checkbox grid, and the footer adds, deletes
 * or resets families. Picker changes flow through DataItemPicker_SelectedIndexChanged into
 * vm.PickerItemChanged and a rebuild of the student grid. Save, reset, add, delete and picker
 * moves end in DisableButtons, which recomputes which controls show. All handlers share the
 * InitialLoad flag, so controls filled by code never set vm.IsDirty and only user edits made after
 * loading do.
 */
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Student360Mobile.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    public partial class OnlineRegNonResidentParentUpdate : ContentPage
    {
        public const string className = "OnlineRegNonResidentParentUpdate";
        /// <summary>
        /// True while the page fills controls from the view model, so the change handlers leave
        /// vm.IsDirty alone. It is raised before each reload and lowered once binding is done.
        /// </summary>
        private bool InitialLoad = true;
        /// <summary>
        /// Picker index to restore on the next OnAppearing. -1 means none, and then the first
        /// family is selected. After use it is reset to -1, so a stored index applies only once.
        /// </summary>
        int DropDownIndex = -1;
        public OnlineRegNonResidentParentUpdate() => InitializeComponent();
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Raised here so that selecting the picker entry and drawing the student grid below do
            // not count as edits.
            InitialLoad = true;
            LeftMetarialIcon.Text = "\uE5C4";
            RightMetarialIcon.Text = "\uE5C8";
            ReturnListMetarialIcon.Text = "\uE241";
            SaveMaterialIcon.Text = "\uE5CA";
            RefreshMaterialIcon.Text = "\uE042";
            AddNewMetarialIcon.Text = "\uE148";
            PreviousNonResidentMetarialIcon.Text = "\uE5C4";
            NextNonResidentMetarialIcon.Text = "\uE5C8";
            // Both form-navigation arrows start gray. PreviousButtonClicked reads the left arrow's
            // color to decide whether it may act.
            LeftMetarialIcon.TextColor = Color.LightGray;
            RightMetarialIcon.TextColor = Color.LightGray;

            DeleteNewMetarialIcon.Text = "\uE15D";
            // Assigned before GetData in every load path on this page: here, in reset and in save.
            vm.LinkScreenId = Globals.ORCurrentWorkingFormId;
            // Replace removes every hyphen, so "Non-Resident" becomes "NonResident".
            FormTitleLabel.Text = Globals.ORCurrentWorkingFormName.Replace("-","");
            // A true Status makes the page read-only. Save and refresh are grayed here,
            // DisableButtons hides add and delete, and SaveData skips saving.
            if (Globals.ORUserPackets.Status == true)
            {
                SaveMaterialIcon.TextColor = Color.LightGray;
                RefreshMaterialIcon.TextColor = Color.LightGray;
            }
            // The picker source and the agreement box are read only after this load completes.
            await vm.GetData();
            DataItemPicker.ItemsSource = vm.DataItemPickerList;
            if (DropDownIndex == -1)
            {
                // Assigning an index that differs from the current one raises
                // SelectedIndexChanged, which switches the view model to that family and draws its
                // students. DisableButtons is skipped there because InitialLoad is still true.
                DataItemPicker.SelectedIndex = 0;
            }
            else {
                DataItemPicker.SelectedIndex = DropDownIndex;
                DropDownIndex = -1;
            }

            cBoxIAgree.IsChecked = vm.PageData.Status;

            // With ORCurrentWorkingSeq 3 and MaxForm 5 this shows "Form 3 Of 6", taking the words
            // from AppResources.
            FormNumberLabel.Text = AppResources.Form + " " + Globals.ORCurrentWorkingSeq.ToString() + " " + AppResources.Of + " " + (Globals.ORUserPackets.MaxForm + 1).ToString();

            // The current form must be in OnlineRegistrationForms under this id and screen name,
            // or FirstOrDefault returns null and the Sequence read throws. A Sequence above 0
            // enables the back arrow.
            if (Globals.ORUserPackets.OnlineRegistrationForms.Where(o => o.Id == Globals.ORCurrentWorkingFormId && o.ScreenName == Globals.ORCurrentWorkingFormName).FirstOrDefault().Sequence > 0)
            {
                LeftMetarialIcon.TextColor = Color.Black;
            }
            if (Globals.ORUserPackets.OnlineRegistrationForms.Where(o => o.Id == Globals.ORCurrentWorkingFormId && o.ScreenName == Globals.ORCurrentWorkingFormName).FirstOrDefault().Sequence < Globals.ORUserPackets.MaxForm)
            {
                RightMetarialIcon.TextColor = Color.Black;
            }
            RightMetarialIcon.TextColor = Color.Black;
            // Unsubscribing first keeps a single handler even though OnAppearing runs on every
            // return to the page. When the detail page sends ParentsDetailUpdated, the parent
            // names shown here are refreshed.
            MessagingCenter.Unsubscribe<OnlineRegNonResidentParentDetailUpdate>(this, "ParentsDetailUpdated");
            MessagingCenter.Subscribe<OnlineRegNonResidentParentDetailUpdate>(this, "ParentsDetailUpdated", (sender) =>
            {
                vm.RefreshParentNames();
            });

            // After the grid is drawn, InitialLoad drops so that later checkbox and entry changes
            // mark the page dirty.
            if (InitialLoad) { BindAssociatedStudent(); }
            InitialLoad = false;
            AddNewParentLabel.Text = AppResources.AddHousehold;
            DisableButtons();
        }
        /// <summary>
        /// Rebuilds the student checkbox grid from scratch for the first item of vm.formData. With
        /// no formData the previous grid is left untouched. Picker moves, add, reset and save all
        /// call it, so the grid follows the family shown.
        /// </summary>
        private void BindAssociatedStudent()
        {
            if (vm.formData.Count > 0)
            {
                Utilities.DebugTrace("BindAssociatedStudents");
                StackStudentAssociated.Children.Clear();
                StackStudentAssociated.Spacing = 0;
                StackStudentAssociated.Padding = new Thickness(0, 0, 0, 0);
                var stackLayout5 = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0, BackgroundColor = Color.FromHex("#F5F5F5") };
                stackLayout5.Spacing = 0;
                stackLayout5.Padding = new Thickness(0, 0, 0, 0);
                stackLayout5.Children.Add(new Label()
                {
                    Text = AppResources.StudentAssociatedWithHousehold + "*",
                    HeightRequest = (20),
                    VerticalOptions = LayoutOptions.Start,
                    BackgroundColor = Color.FromHex("#F5F5F5"),
                    Style = (Style)Application.Current.Resources["minorLabel"],
                    Margin = new Thickness(4, 0, 0, 5)
                });
                StackStudentAssociated.Children.Add(stackLayout5);
                var gridStudent = new Grid
                {
                    // This is important.  Explicitly define the rows and columns that you want to use, and set them to Auto.
                    RowDefinitions = { new RowDefinition { Height = GridLength.Auto }
                    },
                    ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star }
                    },
                    RowSpacing = 1,
                    ColumnSpacing = 0,
                    Padding = new Thickness(0, 10, 0, 0)

                };
                int rowGridStudent = 0;
                // Students come from AssociatedStudent when it has entries. Otherwise every active
                // student is offered, but only when AlternateParentId is 0 or less; a positive
                // AlternateParentId with no associated students gives a grid with no student rows.
                List<int> StudentIdList = new List<int>();
                if (vm.formData.FirstOrDefault().AssociatedStudent.Count > 0)
                {
                    StudentIdList = vm.formData.FirstOrDefault().AssociatedStudent;
                }
                else
                {
                    if (vm.formData.FirstOrDefault().AlternateParentId <= 0)
                    {
                        foreach (var item in Globals.ORUserPackets.OnlineRegistrationActiveStudents)
                        {
                            StudentIdList.Add(item.Id);
                        }
                    }
                }
                foreach (var StudentId in StudentIdList)
                {
                    var StudentName = Globals.ORUserPackets.OnlineRegistrationActiveStudents.Where(o => o.Id == StudentId).FirstOrDefault()?.StudentName;
                    // Ids with no matching active student are skipped without using a row, so ids
                    // [4, 9, 7] with 9 inactive fill rows 0 and 1.
                    if (StudentName != null)
                    {
                        bool StudentChecked = false;
                        // The box reflects the pending list AssociatedStudentNew, so unsaved ticks
                        // reappear when the grid is rebuilt.
                        StudentChecked = vm.formData.FirstOrDefault().AssociatedStudentNew.Contains(StudentId);
                        var StudentCheckbox = new CheckBox
                        {
                            Margin = new Thickness(10, 10, 0, 0),
                            IsChecked = StudentChecked,
                            ClassId = rowGridStudent.ToString(),
                            IsEnabled = true,
                            IsVisible = true,
                            VerticalOptions = LayoutOptions.Center,
                        };
                        StudentCheckbox.IsEnabled = !Globals.ORUserPackets.Status;
                        // The lambda captures this row's StudentId so the shared handler knows
                        // which student changed. No dirty flag is set while InitialLoad is true.
                        StudentCheckbox.CheckedChanged += (sender, e) =>
                        {
                            if (!InitialLoad) { vm.IsDirty = true; }
                            var rowId = (sender as View).ClassId;
                            StudentCheckbox_CheckedChanged(sender, e, StudentId);
                        };
                        gridStudent.Children.Add(StudentCheckbox, 0, rowGridStudent);
                        StudentCheckbox.IsChecked = StudentChecked;
                        gridStudent.Children.Add(new Label()
                        {
                            Text = StudentName,
                            VerticalOptions = LayoutOptions.Center,
                            Margin = new Thickness(10, 10, 0, 0),
                            Style = (Style)Application.Current.Resources["minorLabel"],
                        }, 1, rowGridStudent);
                        // The grid starts with one Auto row and each placed student appends
                        // another, so it always has one more row definition than students.
                        rowGridStudent++;
                        gridStudent.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    }
                }
                StackStudentAssociated.Children.Add(gridStudent);
            }
        }
        /// <summary>
        /// Keeps AssociatedStudentNew in step with the boxes: checking adds an id once and
        /// unchecking removes it. At least one student must stay. With [4, 7], unchecking 7 leaves
        /// [4]; unchecking 4 then alerts and re-checks the box, whose new event finds 4 already
        /// present and adds nothing.
        /// </summary>
        private void StudentCheckbox_CheckedChanged(object sender, CheckedChangedEventArgs e, int StudentId)
        {
            Utilities.DebugTrace("StudentCheckbox_CheckedChanged");
            var chkBx = sender as CheckBox;
            if (chkBx.IsChecked)
            {
                if (!vm.formData.FirstOrDefault().AssociatedStudentNew.Contains(StudentId))
                {
                    vm.formData.FirstOrDefault().AssociatedStudentNew.Add(StudentId);
                }
            }
            else
            {
                if (vm.formData.FirstOrDefault().AssociatedStudentNew.Count == 1)
                {
                    DisplayAlert("", AppResources.StudentAssociatedWithHousehold + "  : Required Field", "OK");
                    chkBx.IsChecked = true;
                    return;
                }
                if (vm.formData.FirstOrDefault().AssociatedStudentNew.Contains(StudentId))
                {
                    vm.formData.FirstOrDefault().AssociatedStudentNew.Remove(StudentId);
                }
            }
        }
        /// <summary>
        /// The result is ignored, so a failed validation just leaves the picker on the family that
        /// failed.
        /// </summary>
        async void SaveFormClicked(System.Object sender, System.EventArgs e)
        {
            Utilities.DebugTrace("SaveFormClicked");
            await SaveData();
        }
        /// <summary>
        /// Only after SaveData succeeds, this moves to Sequence + 1 (for example 2 to 3) and passes
        /// OnlineRegistrationNavigate's result to RedirectToNextPrevious with false.
        /// </summary>
        async void NextButtonClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("NextButtonClicked");
            bool IsValid = false;
            IsValid = await SaveData();
            if (IsValid)
            {
                int CurrentIndexNo = Globals.ORUserPackets.OnlineRegistrationForms.Where(o => o.Id == Globals.ORCurrentWorkingFormId && o.ScreenName == Globals.ORCurrentWorkingFormName).FirstOrDefault().Sequence;
                await RedirectToNextPrevious(Utilities.OnlineRegistrationNavigate(CurrentIndexNo + 1), false);
            }
        }
        async void ReturnToListClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("ReturnToListClicked");
            bool IsValid = false;
            IsValid = await SaveData();
            if (IsValid)
            {
                // Saves, then redirects with an empty target rather than a sequence-based one.
                await RedirectToNextPrevious(string.Empty, false);
            }
        }
        async void PreviousButtonClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("PreviousButtonClicked");
            // A gray back arrow marks the first form, set in OnAppearing, so the tap is ignored
            // without saving.
            if (LeftMetarialIcon.TextColor != Color.Black)
            {
                return;
            }
            var IsValid = await SaveData();
            if (IsValid)
            {
                int CurrentIndexNo = Globals.ORUserPackets.OnlineRegistrationForms.Where(o => o.Id == Globals.ORCurrentWorkingFormId && o.ScreenName == Globals.ORCurrentWorkingFormName).FirstOrDefault().Sequence;
                // Mirrors next, using Sequence - 1 and true as the second argument.
                await RedirectToNextPrevious(Utilities.OnlineRegistrationNavigate(CurrentIndexNo - 1), true);
            }
        }
        void PreviousDataItemButtonClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("PreviousDataItemButtonClicked");
            // Stops at the first entry. The index change itself raises
            // DataItemPicker_SelectedIndexChanged, which switches the view model before the
            // refreshes below.
            if (DataItemPicker.SelectedIndex > 0)
            {
                DataItemPicker.SelectedIndex -= 1;
                DisableButtons();
                BindAssociatedStudent();
            }
        }
        void NextDataItemButtonClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("NextDataItemButtonClicked");
            // With three families, index 2 is the last and the tap does nothing.
            if (DataItemPicker.SelectedIndex < (DataItemPicker.Items.Count - 1))
            {
                DataItemPicker.SelectedIndex += 1;
                DisableButtons();
                BindAssociatedStudent();
            }
        }
        /// <summary>
        /// Central switch for the family shown: the selected LookUpData's Code goes to
        /// vm.PickerItemChanged, then the grid is redrawn. A null selection returns early. Sender
        /// and e are unused, so other methods call it with nulls to force a refresh. Exceptions are
        /// swallowed.
        /// </summary>
        private void DataItemPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            Utilities.DebugTrace("DataItemPicker_SelectedIndexChanged");
            try
            {
                var LookupItem = ((LookUpData)DataItemPicker.SelectedItem);
                if (LookupItem == null)
                {
                    return;
                }
                vm.PickerItemChanged(LookupItem.Code);
                // During loading, DisableButtons is left to the loading method, which runs it
                // afterwards.
                if (!InitialLoad)
                {
                    DisableButtons();
                }
                BindAssociatedStudent();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Adds a family through the view model and selects the last picker entry. It then runs the
        /// change handler directly, so the switch happens even if the assignment raised no event.
        /// The agreement box is cleared, so SaveData validates nothing until it is checked again.
        /// </summary>
        async void AddContactClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("AddContactClicked");
            await vm.AddNewNonResidentParent();
            cBoxIAgree.IsChecked = false;
            DataItemPicker.ItemsSource = vm.DataItemPickerList;
            // With an empty list, Count - 1 is -1, which leaves no selection, and the handler then
            // returns early.
            DataItemPicker.SelectedIndex = DataItemPicker.Items.Count - 1;
            DataItemPicker_SelectedIndexChanged(null, null);
            BindAssociatedStudent();
            DisableButtons();
        }
        /// <summary>
        /// Runs only outside read-only state and after confirmation. It deletes the current form's
        /// non-resident parents through Globals.SisService, then rebuilds from a fresh view model.
        /// BindingContext is reassigned because vm is replaced, InitialLoad brackets the reload,
        /// and IsDirty is cleared explicitly.
        /// </summary>
        async void ResetButton_Tapped(object sender, EventArgs e)
        {
            Utilities.DebugTrace("ResetButton_Tapped");
            if (!Globals.ORUserPackets.Status)
            {
                var result = await DisplayAlert(AppResources.Warning, AppResources.ORWarningMessage, "OK", AppResources.Cancel);
                if (result)
                {
                    await Globals.SisService.DeleteOnlineRegistrationNonResidentParent(Globals.ORCurrentWorkingFormId);
                    InitialLoad = true;
                    vm = new OnlineRegNonResidentParentViewModel();
                    BindingContext = vm;
                    vm.LinkScreenId = Globals.ORCurrentWorkingFormId;
                    await vm.GetData();
                    BindAssociatedStudent();
                    DataItemPicker.ItemsSource = vm.DataItemPickerList;
                    DataItemPicker.SelectedIndex = 0;
                    cBoxIAgree.IsChecked = vm.PageData.Status;
                    vm.IsDirty = false;
                    InitialLoad = false;
                    DisableButtons();
                }
            }
        }
        /// <summary>
        /// Removes the selected family from the view model only; nothing is sent until SaveData,
        /// hence IsDirty. The selected item is cast and its Code read directly, so a selection must
        /// exist.
        /// </summary>
        async void DeleteNonResidentClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("DeleteStudentClicked");
            var result = await DisplayAlert(AppResources.Warning, AppResources.DeleteMessage, AppResources.Yes, AppResources.No);
            if (result)
            {
                vm.RemoveNonResidentParent(((LookUpData)DataItemPicker.SelectedItem).Code);
                DataItemPicker.ItemsSource = vm.DataItemPickerList;
                vm.IsDirty = true;
                // If the index already reads 0, assigning 0 raises no change event, so the handler
                // is called directly to load the family now at the top.
                if (DataItemPicker.SelectedIndex == 0)
                {
                    DataItemPicker_SelectedIndexChanged(null, null);
                }
                DataItemPicker.SelectedIndex = 0;
                DisableButtons();
            }
        }
        /// <summary>
        /// Recomputes visibility on every call: everything is shown, then hidden by rule. No active
        /// forms hides the picker, grid and fields and shows NoDataStack. Delete appears only when
        /// the first formData item has AlternateParentId 0 or less. AddNewContactStack is only ever
        /// hidden here, never shown again.
        /// </summary>
        private void DisableButtons()
        {
            Utilities.DebugTrace("DisableButtons");
            DataItemPicker.IsVisible = true;
            DataItemStack.IsVisible = true;
            StackStudentAssociated.IsVisible = true;
            ButtonStack.IsVisible = true;
            FormDataStack.IsVisible = true;
            NoDataStack.IsVisible = false;
            if (vm.ActiveFormsCount() == 0)
            {
                DataItemPicker.IsVisible = false;
                DataItemStack.IsVisible = false;
                StackStudentAssociated.IsVisible = false;
                FormDataStack.IsVisible = false;
                NoDataStack.IsVisible = true;
            }
            DeleteNonResidentStack.IsVisible = false;
            if (vm.ActiveFormsCount() > 0 && vm.formData.FirstOrDefault().AlternateParentId <= 0)
            {
                DeleteNonResidentStack.IsVisible = true;
            }
            if (Globals.ORParentType != "Household Parent")
            {
                AddNewContactStack.IsVisible = false;
            }
            if (Globals.ORUserPackets.Status)
            {
                DeleteNonResidentStack.IsVisible = false;
                AddNewContactStack.IsVisible = false;
                cBoxIAgree.IsEnabled = false;
            }
            if (!Globals.DistrictLogin.V10 && !vm.FieldIsVisible("Add New Nonresident Family", "1"))
            {
                AddNewContactStack.IsVisible = false;
            }
            // With three entries, index 0 grays previous and index 2 grays next; a single entry
            // grays both. An empty picker leaves both black.
            PreviousNonResidentMetarialIcon.TextColor = Color.Black;
            NextNonResidentMetarialIcon.TextColor = Color.Black;
            if (DataItemPicker.Items.Count > 0 && DataItemPicker.SelectedIndex == 0)
            {
                PreviousNonResidentMetarialIcon.TextColor = Color.LightGray;
            }
            if (DataItemPicker.Items.Count > 0 && DataItemPicker.SelectedIndex == DataItemPicker.Items.Count - 1)
            {
                NextNonResidentMetarialIcon.TextColor = Color.LightGray;
            }
        }
        /// <summary>
        /// Returns true without saving when Status is true. Otherwise, with the agreement box
        /// checked and families present, the selected family is checked first, then every family in
        /// picker order, each selected before its check. With the box unchecked, nothing is
        /// validated and the data is saved with false.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> SaveData()
        {
            Utilities.DebugTrace("SaveData");
            var IsValid = true;
            var OldIndex = DataItemPicker.SelectedIndex;
            if (!Globals.ORUserPackets.Status)
            {
                if (cBoxIAgree.IsChecked && (DataItemPicker.Items.Count > 0))
                {
                    var LookupItem = ((LookUpData)DataItemPicker.SelectedItem);
                    IsValid = await vm.IsValidData(LookupItem.Code);
                    if (IsValid)
                    {
                        int index = 0;
                        // If the second of three families fails, index 0 passes and index 1 fails
                        // and breaks. The picker stays at 1, nothing is saved and false is
                        // returned.
                        foreach (var item in vm.DataItemPickerList)
                        {
                            if (IsValid)
                            {
                                DataItemPicker.SelectedIndex = index;
                                IsValid = await vm.IsValidData(item.Code);
                            }
                            if (!IsValid)
                            {
                                break;
                            }
                            index = index + 1;
                        }
                    }
                }
                if (IsValid)
                {
                    // After saving, the page reloads as in ResetButton_Tapped and restores the
                    // index held before validation moved the picker.
                    await vm.SaveData(cBoxIAgree.IsChecked);
                    InitialLoad = true;
                    vm = new OnlineRegNonResidentParentViewModel();
                    BindingContext = vm;
                    vm.LinkScreenId = Globals.ORCurrentWorkingFormId;
                    await vm.GetData();
                    DataItemPicker.ItemsSource = vm.DataItemPickerList;
                    DataItemPicker.SelectedIndex = OldIndex;
                    BindAssociatedStudent();
                    cBoxIAgree.IsChecked = vm.PageData.Status;
                    vm.IsDirty = false;
                    InitialLoad = false;
                }
            }
            // Runs for both outcomes, so visibility matches the family left selected.
            DisableButtons();
            return IsValid;
        }
        /// <summary>
        /// Shared handler for field pickers: after loading any change marks the page dirty, and
        /// during loading it is ignored.
        /// </summary>
        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            Utilities.DebugTrace("Picker_SelectedIndexChanged");
            try
            {
                if (!InitialLoad)
                {
                    vm.IsDirty = true;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// The same rule applies to text entries, including those built by LoadFormDataTemplate.
        /// </summary>
        private void Entry_TextChange(object sender, EventArgs e)
        {
            Utilities.DebugTrace("Entry_TextChange");
            try
            {
                if (!InitialLoad)
                {
                    vm.IsDirty = true;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
