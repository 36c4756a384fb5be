/*
 * Runs the check-in/check-out entry page for the selected student. It loads the form through vm,
 * mirrors the entry's Type into two radio buttons, and lets the user set a time, add, open or
 * delete attachments, and then save. The first formData row is the single record that every
 * handler reads and writes. New attachments are held in memory with negative temporary ids.
 * blnRedirectFromAttachment stops OnAppearing from reloading after the attachment page has been
 * shown. Save or Cancel pops the page, and a failed save leaves it open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using Student360Mobile.Models;
using Student360Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Xamarin.Auth;
using Xamarin.Essentials;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using Student360Mobile.CustomControls;
using Student360Mobile.Resx;


namespace Student360Mobile.Pages
{
    public partial class CheckInOutDetailPage : ContentPage
    {
        /// <summary>
        /// Holds the next temporary id for a new attachment and counts down: -1, then -2, then -3,
        /// with each new attachment taking the current value.
        /// </summary>
        private int AddAttachmentId = -1;
        /// <summary>
        /// Set when the attachment page is opened. While it is set, OnAppearing only rebuilds the
        /// header and skips vm.GetData.
        /// </summary>
        private bool blnRedirectFromAttachment = false;
        public CheckInOutDetailPage()
        {
            InitializeComponent();
            AddAttachmentMetarialIcon.Text = "\uE145";
            SaveMetarialIcon.Text = "\uE5CA";
            CancelMetarialIcon.Text = "\uE5C9";
            this.Title = "Check In / Check Out";
            
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The header is rebuilt on every appearance, before the early return.
            AddFormHeader();

            if (blnRedirectFromAttachment)
            {
                return;
            }

            UserDialogs.Instance.ShowLoading();
            await vm.GetData();

            // Type "I" checks the check-in radio; any other value, including null or empty, checks
            // check-out.
            if (vm.formData.FirstOrDefault().Type == "I")
            {
                radioCheckin.IsChecked = true;
            }
            else
            {
                radioCheckout.IsChecked = true;
            }

            // A non-empty ProcessedTime marks an entry already submitted, and the label shows when
            // that happened.
            if (!string.IsNullOrEmpty(vm.formData.FirstOrDefault().ProcessedTime))
            {
                ExistingEntryLabel.IsVisible = true;
                ExistingEntryLabel.Text = "You are editing an existing request that was submitted at " + vm.formData.FirstOrDefault().ProcessedTime;
            }
            else
            {
                ExistingEntryLabel.IsVisible = false;
            }

            UserDialogs.Instance.HideLoading();
            

        }

        /// <summary>
        /// Keeps Type, CheckIn and CheckOut consistent with the check-in radio: checked gives "I"
        /// with CheckIn true, and unchecked gives "O" with CheckOut true.
        /// </summary>
        void Checkin_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (radioCheckin.IsChecked)
            {
                radioCheckin.IsChecked = true;
                vm.formData.FirstOrDefault().Type = "I";
                vm.formData.FirstOrDefault().CheckOut = false;
                vm.formData.FirstOrDefault().CheckIn = true;
            }
            else
            {
                radioCheckin.IsChecked = false;
                vm.formData.FirstOrDefault().Type = "O";
                vm.formData.FirstOrDefault().CheckOut = true;
                vm.formData.FirstOrDefault().CheckIn = false;
            }
        }

        /// <summary>
        /// Works like Checkin_CheckedChanged for the check-out radio. Unchecking check-out rechecks
        /// check-in, so one of the two always stays selected.
        /// </summary>
        void Checkout_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (radioCheckout.IsChecked)
            {
                radioCheckin.IsChecked = false;
                vm.formData.FirstOrDefault().Type = "O";
                vm.formData.FirstOrDefault().CheckOut = true;
                vm.formData.FirstOrDefault().CheckIn = false;
            }
            else
            {
                radioCheckin.IsChecked = true;
                vm.formData.FirstOrDefault().Type = "I";
                vm.formData.FirstOrDefault().CheckOut = false;
                vm.formData.FirstOrDefault().CheckIn = true;
            }
        }
       
        async void AddAttachmentClicked(object sender1, EventArgs e)
        {
            CommonAttachment a = new CommonAttachment();

            a.DocumentBase64 = "";
            a.ShowDocumentType = false;
            a.FileName = "";
            a.RedirectFrom = "CheckInOUtDetailPage";
            a.FieldDescription = "";
            a.RowId = 0;
            a.RowId2 = 0;
            // Uses the current temporary id and moves the counter down for the next attachment.
            a.DocumentId = AddAttachmentId;
            AddAttachmentId = AddAttachmentId - 1;

            blnRedirectFromAttachment = true;

            // Cleared so the completion handler cannot pick up an attachment left over from an
            // earlier visit.
            Globals.AttachmentData = null;

            // One-shot handler. It adds the returned attachment only if that attachment carries
            // non-empty Base64 content, and reassigns the list before calling vm.RefreshData. It
            // then reapplies the radio from Type and unsubscribes, whether or not anything was
            // added.
            MessagingCenter.Subscribe<CommonAddAttachment>(this, "MULTIATTACHMENENTCOMPLETE", (sender) =>
            {
                blnRedirectFromAttachment = true;

                if (Globals.AttachmentData != null && !string.IsNullOrEmpty(Globals.AttachmentData.DocumentBase64))
                {
                    if ((vm != null) && (vm.formData != null))
                    {
                        List<Attachment> attachments = vm.formData.FirstOrDefault().SubmissionAttachment;
                        attachments.Add(Globals.AttachmentData);
                        vm.formData.FirstOrDefault().SubmissionAttachment = attachments;
                        vm.RefreshData();

                        if (vm.formData.FirstOrDefault().Type == "I")
                        {
                            radioCheckin.IsChecked = true;
                        }
                        else
                        {
                            radioCheckout.IsChecked = true;
                        }

                        Globals.AttachmentData = null;
                    }

                    
                }

                MessagingCenter.Unsubscribe<CommonAddAttachment>(this, "MULTIATTACHMENENTCOMPLETE");
            });




            await this.Navigation.PushModalAsync(new CommonAddAttachment(a));
        }

        private async void SaveButtonClicked(object sender, EventArgs e)
        {
            UserDialogs.Instance.ShowLoading();
            // The page pops only when vm.SaveData returns true.
            bool blnStatus = await vm.SaveData();
            UserDialogs.Instance.HideLoading();
            if (blnStatus)
            {
                await Navigation.PopAsync();
            }
        }

        private async void CancelButtonClicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Stores the current time in "hh:mm tt" form, so 14:05 becomes "02:05 PM", which the
        /// read-only time field then shows.
        /// </summary>
        private void TimeNowButton_Clicked(object sender, EventArgs e)
        {
            vm.formData.FirstOrDefault().Time = DateTime.Now.ToString("hh:mm tt");
        }

        private void TimeValue_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);

                var timepicker = (TimePicker)sender;

                // Today's date plus the picked time, formatted as 12-hour text; only the time part
                // is kept.
                DateTime dt = DateTime.Today.Add(timepicker.Time);

                string strTime = dt.ToString("hh:mm tt");

                vm.formData.FirstOrDefault().Time = strTime;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Seeds the time picker from the stored Time string before opening it; for example, "02:30
        /// PM" parses to 14:30. Text that DateTime.Parse rejects is retried as a TimeSpan, and
        /// empty or unparseable text falls back to the current time.
        /// </summary>
        private void TimeChangeButton_Clicked(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(vm.formData.FirstOrDefault().Time))
            {
                try
                {
                    TimeValue.Time = DateTime.Parse(vm.formData.FirstOrDefault().Time).TimeOfDay;
                }
                catch (Exception ex)
                {
                    TimeSpan ts;
                    if (TimeSpan.TryParse(vm.formData.FirstOrDefault().Time, out ts))
                    {
                        TimeValue.Time = ts;
                    }
                    else
                    {
                        TimeValue.Time = DateTime.Now.TimeOfDay;
                    }

                }
            }
            else
            {
                TimeValue.Time = DateTime.Now.TimeOfDay;
            }


            TimeValue.Focus();
        }

        void DeleteAttachment_Tapped(object sender, EventArgs e)
        {
            TappedEventArgs t = (TappedEventArgs)e;
            Attachment _File = (Attachment)t.Parameter;


            // An Id of zero or below is an attachment not yet saved, so it is dropped from the
            // list, along with every entry sharing that Id. Otherwise the attachment stays in the
            // list, flagged as Deleted.
            if (_File.Id <= 0)
            {
                List<Attachment> attachments = new List<Attachment>();

                var tempattachment = vm.formData.FirstOrDefault().SubmissionAttachment.Where(o => o.Id != _File.Id);
                foreach (Attachment _tempatt in tempattachment)
                {
                    attachments.Add(_tempatt);
                }

                vm.formData.FirstOrDefault().SubmissionAttachment = attachments;
            }
            else
            {
                vm.formData.FirstOrDefault().SubmissionAttachment.Where(o => o.Id == _File.Id).FirstOrDefault().Deleted = true;
            }

            vm.RefreshData();


            // Reapplies the radio from Type after the refresh, as the add-attachment handler does.
            if (vm.formData.FirstOrDefault().Type == "I")
            {
                radioCheckin.IsChecked = true;
            }
            else
            {
                radioCheckout.IsChecked = true;
            }

        }

        async void AttachmentFileName_Tapped(object sender, EventArgs e)
        {
            UserDialogs.Instance.ShowLoading();

            TappedEventArgs t = (TappedEventArgs)e;
            Attachment _File = (Attachment)t.Parameter;

            // Unsaved attachments are opened from their in-memory Base64, and saved ones are first
            // downloaded by Id. The loading dialog is hidden in both branches before the document
            // is shown.
            if (_File.Id <= 0)
            {
                UserDialogs.Instance.HideLoading();
                if (!string.IsNullOrEmpty(_File.DocumentBase64))
                {
                    await Utilities.ShowDocument(_File.FileName, _File.DocumentBase64, _File.DocumentMimeType);
                }
            }
            else
            {
                Attachment _doc = await Globals.SisService.GetAttachment(_File.Id.ToString(), "undefined");
                UserDialogs.Instance.HideLoading();

                if (_doc != null)
                {
                    await Utilities.ShowDocument(_doc.DocumentName, _doc.DocumentBase64, _doc.DocumentMimeType);
                }
            }

        }

        private void AddFormHeader()
        {
            Utilities.DebugTrace("AddFormHeader");

            StudentHeaderGrid.IsVisible = true;

            // Finds the full student record matching Globals.SelectedStudent to get the photo,
            // name and enrollment.
            Student _student = Globals.StudentList.Where(o => o.Id == Globals.SelectedStudent.Id).FirstOrDefault();

            if (_student.image != null)
            {
                HeaderImage.Source = _student.image;
            }
            else
            {
                HeaderImage.Source = ImageSource.FromFile("NoPhoto.png");
            }

            FormNameLabel1.Text = _student.DisplayName;
            FormNameLabel2.Text = _student.SchoolEnroll;

            try
            {
                // The second line shows the school enrollment by default. It is replaced by the
                // withdrawn text with the withdrawal date as MM/dd/yy when EnrollmentStatus is 2,
                // or by "Projected" when it is 0. A null CurrentEnrollment leaves the default.
                string strStatus = _student.CurrentEnrollment?.EnrollmentStatus == 2
                    ? string.Format("{0} {1:MM/dd/yy}", AppResources.Withdrawn, _student.CurrentEnrollment.WithdrawalDate)
                    : string.Empty;

                if (string.IsNullOrEmpty(strStatus))
                {
                    strStatus = _student.CurrentEnrollment?.EnrollmentStatus == 0 ? "Projected" : string.Empty;
                }

                if (!string.IsNullOrEmpty(strStatus))
                {
                    FormNameLabel2.Text = strStatus;
                }
            }
            catch (Exception ex)
            {
            }
        }

    }
}
