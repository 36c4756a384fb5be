/*
 * Runs the student step of family registration. On appearing, the view model loads the students
 * and the picker is filled, and arrows, add and delete then move between and change the entries;
 * field handlers mark the view model dirty once loading has ended. Next writes each student's
 * drop-down selections back into their code fields and validates every student in picker order. It
 * then checks the service for duplicates and, after confirmation, saves the list and opens the
 * user-info page. Previous passes the current list back through
 * Globals.FamilyRegistrationStudentList before closing this modal page.
 */
using System;
using Forms9Patch;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Student360Mobile.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Student360Mobile.ViewModels;
using Xamarin.Essentials;
using Acr.UserDialogs;

namespace Student360Mobile.Pages
{
    public partial class RegisterFamilyStudent : ContentPage
    {
        /// <summary>
        /// Only the field initializer and the constructor set this to true, so it guards the first
        /// fill alone; a later OnAppearing reload runs with it false.
        /// </summary>
        bool InitialLoad = true;

        public RegisterFamilyStudent()
        {
            InitializeComponent();
            InitialLoad = true;

            LeftMetarialIcon.Text = "\uE5C4";
            RightMetarialIcon.Text = "\uE5C8";
            CancelMaterialIcon.Text = "\uE14C";

            RightMetarialIcon.TextColor = Color.Orange;

            // Globals.FamilyRegistration must already be set when this page is built, since its
            // AyIdentifier forms the year label.
            YearLabel.Text = Resx.AppResources.AcedemicYear + "- " + Globals.FamilyRegistration.AyIdentifier;

        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            UserDialogs.Instance.ShowLoading();
            await vm.GetData();
            UserDialogs.Instance.HideLoading();

            DataItemPicker.ItemsSource = vm.DataItemPickerList;
            // Selecting index 0 raises DataItemPicker_SelectedIndexChanged, which loads the first
            // student into the view model.
            DataItemPicker.SelectedIndex = 0;


            InitialLoad = false;
        }


        public async Task<Boolean> IsValidData()
        {
            Boolean IsValid = true;
            String IncorrectInput = String.Empty;

            if (!IsValid)
            {
                await DisplayAlert(Resx.AppResources.Error, Resx.AppResources.IncorrectInput + IncorrectInput, "OK");
            }

            return IsValid;
        }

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
            catch (Exception err)
            {

            }
        }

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
            catch (Exception err)
            {

            }
        }

        /// <summary>
        /// Only moves the index; DataItemPicker_SelectedIndexChanged then loads the chosen student.
        /// </summary>
        private void PreviousDataItemButtonClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("PreviousDataItemButtonClicked");
            if (DataItemPicker.SelectedIndex > 0)
            {
                DataItemPicker.SelectedIndex = DataItemPicker.SelectedIndex - 1;
            }
        }

        private void NextDataItemButtonClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("NextDataItemButtonClicked");
            if (DataItemPicker.SelectedIndex < DataItemPicker.Items.Count - 1)
            {
                DataItemPicker.SelectedIndex = DataItemPicker.SelectedIndex + 1;
            }
        }

        private void DataItemPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            Utilities.DebugTrace("DataItemPicker_SelectedIndexChanged");
            try
            {
                // The as cast yields null when nothing is selected, and the handler then returns
                // without switching students.
                LookUpData SelectedPickerItem = DataItemPicker.SelectedItem as LookUpData;
                if (SelectedPickerItem == null)
                    return;
                vm.PickerItemChanged(SelectedPickerItem.Code);
            }
            catch (Exception err)
            {

            }
        }

        private void AddNewStudent_Tapped(object sender, EventArgs e)
        {
            Utilities.DebugTrace("AddNewStudent_Tapped");

            // Selections of all students are written into their code fields before the list grows,
            // and the new student, expected last, is then selected.
            RestoreDropDownItems();
            vm.AddNewStudent();
            DataItemPicker.ItemsSource = vm.DataItemPickerList;
            DataItemPicker.SelectedIndex = DataItemPicker.Items.Count - 1;
        }

        private void DeleteStudent_Tapped(object sender, EventArgs e)
        {
            Utilities.DebugTrace("DeleteStudent_Tapped");

            // After removal, the picker is rebound and the last remaining entry is selected.
            vm.RemoveStudent();
            DataItemPicker.ItemsSource = vm.DataItemPickerList;
            DataItemPicker.SelectedIndex = DataItemPicker.Items.Count - 1;
        }

        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            Utilities.DebugTrace("CheckBox_CheckedChanged");
            if (!InitialLoad)
            {
                vm.IsDirty = true;
                vm.MinMaxRaceCheck();
            }
        }

        private async void PreviousButtonClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("PreviousButtonClicked");
            // Code fields are synced from the selections first, so the list handed back carries
            // the current choices.
            RestoreDropDownItems();

            Globals.FamilyRegistrationStudentList = vm.PageData.ToList();
            await Navigation.PopModalAsync();
        }

        private void CancelButtonClicked(object sender, EventArgs e)
        {
            Application.Current.MainPage = new NavigationPage(new LoginPage("", ""));
        }

        private async void NextButtonClicked(object sender, EventArgs e)
        {
            Boolean IsValid = true;
            RestoreDropDownItems();
            // The visible student is validated first. Only if it passes is every entry then
            // selected and validated in turn, stopping at the first failure so that student stays
            // on screen.
            LookUpData selectedPickerItem = (LookUpData)DataItemPicker.SelectedItem;
            IsValid = await vm.IsValidData(selectedPickerItem.Code);
            if (IsValid)
            {
                var index = 0;
                foreach (var pickerItem in vm.DataItemPickerList)
                {

                    if (IsValid)
                    {
                        DataItemPicker.SelectedIndex = index;
                        IsValid = await vm.IsValidData(pickerItem.Code);
                    }

                    if(!IsValid)
                        break;
                    
                    ++index;

                }
            }

            if (IsValid)
            {

                Globals.FamilyRegistrationStudentList = vm.PageData.ToList();

                UserDialogs.Instance.ShowLoading();

                // The service returns the names of students it treats as duplicates. Any name
                // stops the flow and is listed under Duplicate Student, one per line; for example,
                // Ann and Ben give Duplicate Student, Ann and Ben on three lines.
                List<String> duplicateExistStudentFirstName = await Globals.SisService.StudentAlreadyExist(Globals.FamilyRegistrationStudentList);
                UserDialogs.Instance.HideLoading();
                if (duplicateExistStudentFirstName.Any())
                {
                    string settingValue = "Duplicate Student";
                    foreach (var student in duplicateExistStudentFirstName)
                    {
                        settingValue = settingValue + "\n" + student;
                    }
                    await DisplayAlert(Resx.AppResources.Error,settingValue, "OK");
                }
                else
                {   
                    // The confirmation must be accepted before anything is saved; Cancel leaves
                    // the page as it is.
                    if (await DisplayAlert(Resx.AppResources.RegisterFamilyStudentAlertMsg1, Resx.AppResources.RegisterFamilyStudentAlertMsg2 + "\n\n\n" + Resx.AppResources.RegisterFamilyStudentAlertMsg3, Resx.AppResources.RegisterFamilyStudentProceedButton, Resx.AppResources.Cancel))
                    {

                        UserDialogs.Instance.ShowLoading();
                        // The save carries the academic year identifier. When no account names
                        // come back nothing further happens; otherwise the first name is passed to
                        // the user-info page.
                        List<string> responseAccountName = await Globals.SisService.SaveFamilyRegistrationStudent(Globals.FamilyRegistrationStudentList, Globals.FamilyRegistration.AyIdentifier);
                        UserDialogs.Instance.HideLoading();

                        if (responseAccountName.Count > 0)
                            await Navigation.PushModalAsync(new RegisterFamilyUserInfo(responseAccountName[0]));

                    }
                }
            }
        }

        /// <summary>
        /// For every student, each code field takes the Id of the selected drop-down item, or "0"
        /// when none is selected; for example, a student with no gender chosen gets Gender "0".
        /// </summary>
        private void RestoreDropDownItems()
        {
            foreach (var student in vm.PageData)
            {
                student.Ethnicity = student.EthnicityItem != null ? student.EthnicityItem.Id : "0";
                student.Gender = student.GenderTypeItem != null ? student.GenderTypeItem.Id : "0";
                student.GradeLevel = student.GradeLevelItem != null ? student.GradeLevelItem.Id : "0";
                student.LivesWith = student.LivesWithItem != null ? student.LivesWithItem.Id : "0";
                student.StudentSuffix = student.StudentSuffixItem != null ? student.StudentSuffixItem.Id : "0";
            }
        }
    }
}
