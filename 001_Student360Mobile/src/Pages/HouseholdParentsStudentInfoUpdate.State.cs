using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Student360Mobile.Models;
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public partial class HouseholdParentsStudentInfoUpdate
    {
        ParentPortalDataUpdateStudentDTO StudentInfo { get { return Globals.StudentInfo; } set { Globals.StudentInfo = value; } }
        ParentPortalDataUpdateStudentDetailDTO StudentToDisplay;
        ParentPortalDataUpdateStudentAddressDTO PrimaryAddressData_V10, MailingAddressData_V10;
        List<LookUpData> GenderTypesLookUp, EthnicityTypeLookUp, RaceTypeLookUp, LivesWithLookUp, StateCodeLookUp, CountyLookup, StreetDirectionLookUp, StreetTypeLookup;
        HashSet<string> SelectedRacesNew = new HashSet<string>();
        bool blnRaceEnabled, blnRaceVisible, InitialLoad = true, IsDirty, PageIsBusy;
        int StudentId;
        string FieldArea = "Student";

        public HouseholdParentsStudentInfoUpdate(int studentId, string studentName)
        {
            InitializeComponent();
            StudentId = studentId;
            Title = studentName;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (!InitialLoad)
                return;
            await RefreshPageWithDB();
            InitialLoad = false;
        }

        async Task MakePage()
        {
            await FillLookupData();
            bindDataToPage();
            SetControlsState();
        }

        void Race_CheckedChange(object sender, CheckedChangedEventArgs e, string raceId)
        {
            if (e.Value)
                SelectedRacesNew.Add(raceId);
            else
                SelectedRacesNew.Remove(raceId);
            if (!InitialLoad)
                IsDirty = true;
        }
    }
}
