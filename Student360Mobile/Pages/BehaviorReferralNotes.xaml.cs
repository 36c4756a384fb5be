/*
 * A modal page lists the notes of one classroom discipline referral and, unless opened
 * comments-only, lets the user add a note. Each time it appears it fetches the notes from
 * Globals.SisService by the referral's Id, binds them to the list and writes a summary line of the
 * referral's details. Save sends the new note and closes the modal; cancel and back close it
 * without saving.
 */
using Acr.UserDialogs;
using Student360Mobile.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BehaviorReferralNotes : ContentPage
    {
        ClassroomDisciplineReferralDTO data;
        /// <summary>
        /// With CommentsOnly true, the editor and bottom buttons keep the visibility set in XAML;
        /// the default false makes both visible.
        /// </summary>
        public BehaviorReferralNotes(ClassroomDisciplineReferralDTO _data, string _title, 
            bool CommentsOnly = false)
        {
            InitializeComponent();
            data = _data;
            TitleLabel.Text = _title;
            SaveMetarialIcon.Text = "\uE5CA";
            CancelMetarialIcon.Text = "\uE5CD";
            BackMetarialIcon.Text = "\uE5C4";

            if (!CommentsOnly)
            {
                BottomButtonStack.IsVisible = true;
                NotesEditor.IsVisible = true;
            }

        }

        /// <summary>
        /// OnAppearing runs on every appearance, so the notes are fetched again each time the page
        /// returns to view.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await MakePageAsync();
            Utilities.DebugTrace(System.Reflection.MethodBase.GetCurrentMethod().Name);

        }

        protected async Task MakePageAsync()
        {

            Utilities.DebugTrace(System.Reflection.MethodBase.GetCurrentMethod().Name);
            UserDialogs.Instance.ShowLoading();

            Utilities.DebugTrace(System.Reflection.MethodBase.GetCurrentMethod().Name);

            var referralReadTask = Globals.SisService.GetClsssroomDisciplineReferralNotes(data.Id);

            await Task.WhenAll(referralReadTask);

            var notes = await referralReadTask;

            NotesList.ItemsSource = notes;

            // Date, staff name with its "Created by " prefix removed, location and status are
            // joined with single spaces.
            DateTimeLabel.Text = data.Date.ToString("MM/dd/yy hh:mm tt") + " " + 
                data.StaffName.Replace("Created by ", "") + " " +
                data.Location + " " +
                data.Status;

            UserDialogs.Instance.HideLoading();
        }


        async void CancelTapped(object sender, EventArgs e)
        {
            UserDialogs.Instance.ShowLoading();

            await Navigation.PopModalAsync();

            UserDialogs.Instance.HideLoading();
        }

        async void SaveClicked(object sender, EventArgs e)
        {

            // Null or empty text stops the save with an alert, but whitespace-only text passes.
            if (string.IsNullOrEmpty(NotesEditor.Text))
            {
                await DisplayAlert("Error", "Description/Notes is required!", "OK");
            }
            else
            {
                UserDialogs.Instance.ShowLoading();

                // The service takes a list, so the single new note is wrapped in a one-item list.
                List<ClassroomDisciplineReferralNoteDTO> referralNotes = new List<ClassroomDisciplineReferralNoteDTO>();

                ClassroomDisciplineReferralNoteDTO note = new ClassroomDisciplineReferralNoteDTO();
                note.EntryDateTime = DateTime.Now;
                note.Description = NotesEditor.Text;

                referralNotes.Add(note);


                // The save is awaited before popping, so the page closes only after the service
                // call finishes.
                await Globals.SisService.SaveClsssroomDisciplineReferralNotes(referralNotes, data.Id);
                await Navigation.PopModalAsync();

                UserDialogs.Instance.HideLoading();

            }
        }

        async void BackButtonTapped(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }
    }
}
