/*
 * Drives a behavior referral log page that opens either read-only or editable, moving data between
 * the passed-in referral and the bound view model vm. On appearing it loads the dropdown lists
 * once, copies the referral into vm, and shows or hides the Save, Submit, Cancel and Edit controls
 * according to IsViewMode. Date and time are edited through separate pickers whose values are
 * merged into the first formData row. Modal child pages set IsRedirecting so that returning from
 * them skips the reload. Save and Submit close the page only when vm.Save reports success.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Student360Mobile.CustomControls;
using Student360Mobile.ViewModels;
using Acr.UserDialogs;

namespace Student360Mobile.Pages
{
    public partial class BehaviorReferralDetailPage : ContentPage
    {
        /// <summary>
        /// Starts read-only. It is cleared only by a PageAction other than "View" or by the Edit
        /// tap, and every date/time handler returns early while it is set.
        /// </summary>
        private bool IsViewMode = true;
        private bool PageIsBusy;
        /// <summary>
        /// Stays true until the first OnAppearing finishes. It gates the one-time dropdown load and
        /// stops changes made during the initial bind from setting IsDirty.
        /// </summary>
        private bool FirstTimeLoad = true;
        private bool IsDirty;
        /// <summary>
        /// Set just before a modal child page is pushed, so the next OnAppearing returns without
        /// rebinding; that OnAppearing then clears it.
        /// </summary>
        private bool IsRedirecting;
        private ClassroomDisciplineReferralDTO thisData;
        private string pageAction;

        public BehaviorReferralDetailPage(ClassroomDisciplineReferralDTO data, string PageAction = "View")
        {
            InitializeComponent();

            thisData = data;
            TitleLabel.Text = "Log Details";
            pageAction = PageAction;

            if (PageAction != "View")
            {
                IsViewMode = false;
            }

            // An Id of 0 is a referral that has not been saved yet, so the administrative comments
            // link is hidden.
            if(data.Id == 0)
            {
                ShowAdminCommentsLabel.IsVisible = false;
            }

        }

        private void DateTime_Focused(object sender, FocusEventArgs e)
        {
            Utilities.DebugTrace(System.Reflection.MethodBase.GetCurrentMethod().Name);
            if (IsViewMode) return;// Dont do any thing in View mode

            // For a new referral (Id zero or below) whose date picker still shows its minimum
            // date, the date, time and form row are prefilled with the current moment before
            // picking starts.
            if (thisData.Id <= 0 && DateValue.Date == DateValue.MinimumDate)
            {
                DateValue.Date = DateTime.Now;
                TimeValue.Time = DateTime.Now.TimeOfDay;
                vm.formData.FirstOrDefault().Date = DateTime.Now;
            }

            // Focus moves off the tapped entry onto the date picker, so picking starts with the
            // date.
            if (((Entry)sender).IsEnabled)//Checking the control is Enable or not
                DateValue.Focus();

            #region Bug Fix from Prod
            try
            {
                if (Device.RuntimePlatform == "iOS")
                {
                    // On iOS the unfocus and refocus are posted to the main thread, so they run
                    // after the current focus event has completed.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ((Entry)sender).Unfocus();
                        DateValue.Unfocus();
                        DateValue.Focus();
                    });
                }
            }
            catch (Exception ex) { Utilities.DebugTrace(ex.Message); }
            #endregion
        }

        private void DateValue_Unfocused(object sender, FocusEventArgs e)
        {
            Utilities.DebugTrace(System.Reflection.MethodBase.GetCurrentMethod().Name);
            if (IsViewMode) return;// Dont do any thing in View mode

            // Seeds the time picker from the stored date's time of day and opens it, so choosing a
            // date leads straight into choosing a time.
            TimeValue.Time = vm.formData.FirstOrDefault().Date.TimeOfDay;
            TimeValue.Focus();

        }

        private void TimeValue_Unfocused(object sender, FocusEventArgs e)
        {
            Utilities.DebugTrace(System.Reflection.MethodBase.GetCurrentMethod().Name);
            if (IsViewMode) return;// Dont do any thing in View mode

            // Joins the date and time: the chosen day at midnight plus 14:30 gives 2:30 PM on that
            // day, which is stored in Time as "02:30 PM".
            DateTime dt = DateValue.Date + TimeValue.Time;

            vm.formData.FirstOrDefault().Date = dt;
            vm.formData.FirstOrDefault().Time = dt.ToString("hh:mm tt");
        }

        private void DateTimeCurrentButton_Clicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace(System.Reflection.MethodBase.GetCurrentMethod().Name);
            if (IsViewMode) return;// Dont do any thing in View mode

            vm.formData.FirstOrDefault().Date = DateTime.Now;
            vm.formData.FirstOrDefault().Time = DateTime.Now.ToString("hh:mm tt");
            DateValue.Date = DateTime.Now;
            TimeValue.Time = DateTime.Now.TimeOfDay;

            // Changes made while the first load is still running don't count as user edits.
            if (!FirstTimeLoad)
            {
                IsDirty = true;
            }
        }      

        protected override async void OnAppearing()
        {
            // When returning from a modal child page, the whole setup is skipped, including
            // base.OnAppearing, so MakePageAsync does not run again.
            if (IsRedirecting == true)
            {
                IsRedirecting = false;

                return;
            }

            base.OnAppearing();

            Title = "Log Details";
            SaveMetarialIcon.Text = "\ue5ca";
            SubmitMetarialIcon.Text = "\ue5ca";
            CancelMetarialIcon.Text = "\ue5cd";
            BackMetarialIcon.Text = "\ue5c4";

            // The header is cleared before it is added, so repeated appearances show a single
            // header for Globals.SelectedStudent.
            HeaderStack.Children.Clear();
            HeaderStack.Children.Add(Utilities.SmallHeader(Globals.SelectedStudent));

            await MakePageAsync();

            Utilities.DebugTrace(System.Reflection.MethodBase.GetCurrentMethod().Name);

            // Cleared only after MakePageAsync has finished, so the dropdowns load once and any
            // later change can mark the page dirty.
            FirstTimeLoad = false;
        }

        /// <summary>
        /// Wraps three steps in a loading dialog: the one-time dropdown load, copying thisData into
        /// vm, and then applying the control state.
        /// </summary>
        protected async Task MakePageAsync()
        {
            Utilities.DebugTrace(System.Reflection.MethodBase.GetCurrentMethod().Name);

            UserDialogs.Instance.ShowLoading();

            if (FirstTimeLoad)
            {
                await LoadDropDownFromDB();
            }

            await bindDataToPage();
            SetControlState();

            UserDialogs.Instance.HideLoading();
        }
        private async Task LoadDropDownFromDB()
        {
            Utilities.DebugTrace(System.Reflection.MethodBase.GetCurrentMethod().Name);

            await vm.BindDropDown();
        }
        private async Task bindDataToPage()
        {
            Utilities.DebugTrace(System.Reflection.MethodBase.GetCurrentMethod().Name);

            // RefreshData receives the original referral. The pickers are then set from the first
            // formData row so that they match the view model.
            vm.RefreshData(thisData);
            vm.FormEnable = !IsViewMode;

            DateValue.Date = vm.formData.FirstOrDefault().Date;
            TimeValue.Time = vm.formData.FirstOrDefault().Date.TimeOfDay;
        }
        private async void SaveClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace(System.Reflection.MethodBase.GetCurrentMethod().Name);
            UserDialogs.Instance.ShowLoading();

            //Save(1) mean Save(Draft Mode)
            bool IsSaved = await vm.Save(1);

            //Check Whether the data Save successfully
            if (IsSaved)
            {
                // On success the modal is closed through CancelClicked, and HideLoading still runs
                // afterwards.
                CancelClicked(null, null);
            }
            UserDialogs.Instance.HideLoading();
        }
        private async void SubmitClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace(System.Reflection.MethodBase.GetCurrentMethod().Name);
            UserDialogs.Instance.ShowLoading();

            //Save(2) mean Save(Final Mode)
            bool IsSaved = await vm.Save(2);

            if (IsSaved)
            {
                CancelClicked(null, null);
            }
            UserDialogs.Instance.HideLoading();

        }
        private async void CancelClicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        private async void ShowAdminComment_Tapped(object sender, EventArgs e)
        {
            IsRedirecting = true;

            await Navigation.PushModalAsync(new BehaviorReferralNotes(thisData, "Administrative Comments", true));
        }

        private async void BackButtonTapped(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        private async void ViewFullDescriptionr_Tapped(object sender, EventArgs e)
        {
            // One-shot subscription: the editor's result replaces the description, vm.Refresh
            // updates the bindings, and the handler unsubscribes itself after the first message.
            MessagingCenter.Subscribe<object, object>(this, "COMMONEDITORCONTROLCOMPLETE", (sender1, args) =>
            {
                vm.formData[0].Description = args.ToString();
                vm.Refresh();

                MessagingCenter.Unsubscribe<object, object>(this, "COMMONEDITORCONTROLCOMPLETE");
            });
            IsRedirecting = true;
            // The shared editor is editable only when the page is not in view mode.
            await Navigation.PushModalAsync(new CommonTextEditor(!IsViewMode, vm.formData[0].Description, "Description", "behaviorReferralDetailPage", false));
        }

        /// <summary>
        /// Switches to edit mode in place without reloading any data.
        /// </summary>
        private void EditButton_Tapped(object sender, EventArgs e)
        {
            IsViewMode = false;
            vm.FormEnable = !IsViewMode;
            SetControlState();
        }

        private void SetControlState()
        {
            Utilities.DebugTrace(System.Reflection.MethodBase.GetCurrentMethod().Name);

            // Edit mode shows Save, Submit and Cancel, while view mode shows only the Edit label;
            // vm.FormEnable follows the same flag.
            SaveStack.IsVisible = !IsViewMode;
            SubmitStack.IsVisible = !IsViewMode;
            CancelStack.IsVisible = !IsViewMode;
            EditLabel.IsVisible = IsViewMode;

            vm.FormEnable = !IsViewMode;
        }


    }
}
