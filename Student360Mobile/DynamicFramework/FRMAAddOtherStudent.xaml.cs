/*
 * A modal Xamarin.Forms page that collects a name and an optional suffix, then appends a new child
 * or adult record to the shared free/reduced meal application held in Globals.FreeReducedMealData.
 * The constructor fills the suffix picker, sets the title from the requested PageMode and stores
 * that mode for the save handler. On save, the handler checks the target list for a duplicate name
 * and checks that the required names are filled in. It then builds the record with temporary IDs
 * and closes the page. Only the child path sends "AddOtherStudentCalled" through MessagingCenter
 * after the record is added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Student360Mobile.Models;

namespace Student360Mobile.DynamicFramework
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FRMAAddOtherStudent : ContentPage
    {
        /// <summary>
        /// Student and Child both produce FreeReducedMealAppChild records, which differ only in
        /// IsStudent; Adult produces a FreeReducedMealAppAdult.
        /// </summary>
        public enum PageMode
        {
            Student,
            Child,
            Adult
        }

        private bool isStudent;
        /// <summary>
        /// Set once in the constructor; the save handler reads it to choose the duplicate check,
        /// the record type and the target list.
        /// </summary>
        private PageMode recordType;

        public FRMAAddOtherStudent(PageMode pageMode)
        {
            InitializeComponent();

            SuffixPicker.ItemsSource = Globals.SuffixList;

            SaveMaterialIcon.Text = ((char)0xe5ca).ToString();
            CancelMaterialIcon.Text = ((char)0xe5cd).ToString();

            // A value outside the three members leaves the title as it is.
            if (pageMode == PageMode.Student)
            {
                FormTitleLabel.Text = "Add Student";
            }
            else if (pageMode == PageMode.Child)
            {
                FormTitleLabel.Text = "Add Child";
            }
            else if (pageMode == PageMode.Adult)
            {
                FormTitleLabel.Text = "Add Adult";
            }

            SaveStack.IsEnabled = true;

            recordType = pageMode;
        }


        private async void ToolbarSaveButton_Clicked(object sender, EventArgs e)
        {
            // Disabled first so repeated taps cannot start a second save while an alert is
            // awaited; every failure branch re-enables it, and a successful save leaves it
            // disabled while the page closes.
            SaveStack.IsEnabled = false;

            // Each missing field adds a newline and its label, so the alert lists the missing
            // fields one per line.
            string ErrorFields = "";

            if (string.IsNullOrEmpty(FirstNameEntry.Text))
            {
                ErrorFields += "\nFirst Name";
            }

            if (string.IsNullOrEmpty(LastNameEntry.Text))
            {
                ErrorFields += "\nLast Name";
            }

            // The duplicate checks run before the required-field report; they match first and last
            // name with exact, case-sensitive string equality, and both Student and Child modes
            // search the Children list.
            if (recordType != PageMode.Adult && Globals.FreeReducedMealData.Children != null && Globals.FreeReducedMealData.Children.Where(o => o.LastName == LastNameEntry.Text && o.FirstName == FirstNameEntry.Text).Any())
            {
                await DisplayAlert("Error", "Already Exists - \n\n" + LastNameEntry.Text + " " + FirstNameEntry.Text, "OK");

                SaveStack.IsEnabled = true;
            }
            else if (recordType == PageMode.Adult && Globals.FreeReducedMealData.Adults != null && Globals.FreeReducedMealData.Adults.Where(o => o.LastName == LastNameEntry.Text && o.FirstName == FirstNameEntry.Text).Any())
            {
                await DisplayAlert("Error", "Already Exists - \n\n" + LastNameEntry.Text + " " + FirstNameEntry.Text, "OK");

                SaveStack.IsEnabled = true;
            }
            else if (!string.IsNullOrEmpty(ErrorFields))
            {
                await DisplayAlert("Error", "Required Fields - \n\n" + ErrorFields, "OK");

                SaveStack.IsEnabled = true;
            }
            else if (string.IsNullOrEmpty(ErrorFields))
            {
                if (recordType == PageMode.Adult)
                {
                    if (Globals.FreeReducedMealData.Adults == null)
                    {
                        Globals.FreeReducedMealData.Adults = new List<FreeReducedMealAppAdult>();
                    }

                    // ID and PeopleID come from two separate getTempID calls, OtherParent is
                    // always true, and the income collections start empty.
                    FreeReducedMealAppAdult AdultData = new FreeReducedMealAppAdult()
                    {
                        ID = Globals.getTempID(),
                        AppID = Globals.FreeReducedMealData.ID,
                        PeopleID = Globals.getTempID(),
                        FirstName = FirstNameEntry.Text,
                        LastName = LastNameEntry.Text,
                        MiddleName = MiddleNameEntry.Text,
                        OtherParent = true,
                        Income = new List<FreeReducedMealAppAdultIncome>(),
                        IncomeTypeIds = new List<int>()
                    };

                    int suffixID = 0;

                    // SuffixID is set only when an item is selected and its Id parses to a
                    // positive integer; for example, Id "0" or "abc" leaves SuffixID at its
                    // default.
                    if (SuffixPicker.SelectedItem != null && Int32.TryParse((SuffixPicker.SelectedItem as LookUpData).Id, out suffixID) && suffixID > 0)
                    {
                        AdultData.SuffixID = suffixID;
                    }

                    Globals.FreeReducedMealData.Adults.Add(AdultData);
                }
                else
                {

                    // StudentID is read from the Globals.TempID property rather than from a fresh
                    // getTempID call, unlike ID.
                    FreeReducedMealAppChild ChildData = new FreeReducedMealAppChild()
                    {
                        ID = Globals.getTempID(),
                        AppID = Globals.FreeReducedMealData.ID,
                        StudentID = Globals.TempID,
                        IsStudent = (recordType == PageMode.Student),
                        FirstName = FirstNameEntry.Text,
                        LastName = LastNameEntry.Text,
                        MiddleName = MiddleNameEntry.Text,
                        Income = new List<FreeReducedMealAppChildIncome>(),
                        Programs = new List<FreeReducedMealAppChildProgram>()
                    };

                    int suffixID = 0;

                    if (SuffixPicker.SelectedItem != null && Int32.TryParse((SuffixPicker.SelectedItem as LookUpData).Id, out suffixID) && suffixID > 0)
                    {
                        ChildData.SuffixID = suffixID;
                    }

                    if (Globals.FreeReducedMealData.Children == null)
                    {
                        Globals.FreeReducedMealData.Children = new List<FreeReducedMealAppChild>();
                    }

                    Globals.FreeReducedMealData.Children.Add(ChildData);

                    // The message is sent after the record is added, so a subscriber reading
                    // Children sees the new entry.
                    MessagingCenter.Send(this, "AddOtherStudentCalled");
                }

                // The pop is not awaited, so the handler returns while the page is still closing.
                Navigation.PopModalAsync();
            }
        }

        private void ToolbarBackButton_Clicked(object sender, EventArgs e)
        {
            // Closes the page without writing anything to Globals.
            Navigation.PopModalAsync();
        }

    }
}
