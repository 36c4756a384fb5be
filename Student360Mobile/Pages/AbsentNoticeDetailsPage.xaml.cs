/*
 * Drives the page for creating or editing a student's absence notice. Each appearance fills a
 * student header from the global student list. Unless the page is coming back from an attachment
 * screen, it then loads the form through the view model and says when an existing request was last
 * updated. Attachments added in a modal page come back through MessagingCenter and
 * Globals.AttachmentData. Edits go into the first form entry's attachment list and are followed by
 * vm.RefreshData, and Save pops the page only when vm.SaveData reports success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using Student360Mobile.CustomControls;
using Student360Mobile.Models;
using Student360Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AbsentNoticeDetailsPage : ContentPage
	{
		/// <summary>
		/// Set before opening the attachment modal or a document viewer, so the next OnAppearing
		/// skips vm.GetData and only hides the loading dialog; that appearance clears it again.
		/// </summary>
		private bool blnRedirectFromAttachment = false;
		/// <summary>
		/// Starts at -1 and drops by one per Add click (-1, -2, -3, ...), so each new attachment
		/// request gets its own non-positive DocumentId.
		/// </summary>
		private int AddAttachmentId = -1;

		public AbsentNoticeDetailsPage()
		{
			this.InitializeComponent();
			AddAttachmentMetarialIcon.Text = char.ConvertFromUtf32(0xE145);
			SaveMetarialIcon.Text = char.ConvertFromUtf32(0xE5CA);
			CancelMetarialIcon.Text = char.ConvertFromUtf32(0xE5C9);

			this.Title = "Absence Notice";
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();
			AddFormHeader();

			if (blnRedirectFromAttachment)
			{
				UserDialogs.Instance.HideLoading();
				blnRedirectFromAttachment = false;
			}
			else
			{
				UserDialogs.Instance.ShowLoading();
				await vm.GetData();
				// Expects GetData to leave at least one entry in formData; a positive Id on the
				// first entry marks a request that already exists.
				if (vm.formData.FirstOrDefault().Id > 0)
				{
					ExistingEntryLabel.IsVisible = true;
					ExistingEntryLabel.Text = "You are editing an existing request that was submitted on " + vm.formData.FirstOrDefault().LastUpdated;
				}
				else
				{
					ExistingEntryLabel.IsVisible = false;
				}
				UserDialogs.Instance.HideLoading();
			}
		}

		private async void AddAttachmentClicked(System.Object sender1, System.EventArgs e)
		{
			CommonAttachment attachmentData = new CommonAttachment();
			attachmentData.DocumentBase64 = "";
			attachmentData.ShowDocumentType = false;
			attachmentData.FileName = "";
			attachmentData.RedirectFrom = "AbsentNoticeDetailsPage";
			attachmentData.FieldDescription = "";
			attachmentData.RowId = 0;
			attachmentData.RowId2 = 0;
			attachmentData.DocumentId = AddAttachmentId;
			AddAttachmentId -= 1;

			blnRedirectFromAttachment = true;
			// Cleared first so the completion message cannot append an attachment left over from
			// an earlier add.
			Globals.AttachmentData = null;
			// The handler unsubscribes itself after its first message, so each Add click pairs
			// with exactly one subscription. It must be registered before the modal is pushed so
			// the completion message is not missed.
			MessagingCenter.Subscribe<CommonAddAttachment>(this, "MULTIATTACHMENENTCOMPLETE".ToString(), (async (CommonAddAttachment sender) =>
			{
				blnRedirectFromAttachment = true;
				if (Globals.AttachmentData != null && !string.IsNullOrEmpty(Globals.AttachmentData.DocumentBase64) && vm != null && vm.formData != null)
				{
					List<Models.Attachment> tempList = vm.formData.FirstOrDefault().Attachments;
					tempList.Add(Globals.AttachmentData);
					vm.formData.FirstOrDefault().Attachments = tempList;
					vm.RefreshData();
					Globals.AttachmentData = null;
				}
				MessagingCenter.Unsubscribe<CommonAddAttachment>(this, "MULTIATTACHMENENTCOMPLETE".ToString());
			}));
			await this.Navigation.PushModalAsync(new CommonAddAttachment(attachmentData));
		}

		private async void SaveButtonClicked(System.Object sender, System.EventArgs e)
		{
			UserDialogs.Instance.ShowLoading();
			bool success = await vm.SaveData();
			UserDialogs.Instance.HideLoading();
			if (success)
			{
				await this.Navigation.PopAsync();
			}
		}

		private async void CancelButtonClicked(System.Object sender, System.EventArgs e)
		{
			await this.Navigation.PopAsync();
		}

		/// <summary>
		/// Attachments with Id &lt;= 0 are removed by rebuilding the list without that Id, which
		/// drops every entry sharing it. Stored attachments with a positive Id stay in the list and
		/// are only flagged Deleted.
		/// </summary>
		void DeleteAttachment_Tapped(System.Object sender, System.EventArgs e)
		{
			var arg = e as TappedEventArgs;
			var i = (Models.Attachment)arg.Parameter;
			if (i.Id <= 0)
			{
				List<Models.Attachment> tempList = new List<Models.Attachment>();
				foreach (var tempattachment in vm.formData.FirstOrDefault().Attachments.Where(o => o.Id != i.Id))
				{
					tempList.Add(tempattachment);
				}
				vm.formData.FirstOrDefault().Attachments = tempList;
			}
			else
			{
				vm.formData.FirstOrDefault().Attachments.Where(o => o.Id == i.Id).FirstOrDefault().Deleted = true;
			}
			vm.RefreshData();
		}

		/// <summary>
		/// Non-positive Ids are shown from the base64 already held in memory. Positive Ids are
		/// fetched by Id through SisService first, and nothing is shown if that returns null.
		/// </summary>
		async void AttachmentFileName_Tapped(System.Object sender, System.EventArgs e)
		{
			UserDialogs.Instance.ShowLoading();
			var i = (Attachment)((TappedEventArgs)e).Parameter;
			blnRedirectFromAttachment = true;
			if (i.Id <= 0)
			{
				UserDialogs.Instance.HideLoading();
			}
			if (i.Id <= 0 && !string.IsNullOrEmpty(i.DocumentBase64))
			{
				await Utilities.ShowDocument(i.FileName, i.DocumentBase64, i.DocumentMimeType);
			}
			else if (i.Id > 0)
			{
				Attachment attachment = await Globals.SisService.GetAttachment(i.Id.ToString(), "undefined");
				UserDialogs.Instance.HideLoading();
				if (attachment != null)
				{
					await Utilities.ShowDocument(attachment.DocumentName, attachment.DocumentBase64, attachment.DocumentMimeType);
				}
			}
		}
		/// <summary>
		/// Shows the student's image or NoPhoto.png and puts SchoolEnroll on the second line. If
		/// the current enrollment status is 2, it shows the Withdrawn resource text plus the
		/// withdrawal date as MM/dd/yy; status 0 gives "Projected". A null CurrentEnrollment
		/// matches neither status, and any exception leaves SchoolEnroll in place.
		/// </summary>
		private void AddFormHeader()
		{
			Utilities.DebugTrace("AddFormHeader");
			StudentHeaderGrid.IsVisible = true;
			var foundStudent = Globals.StudentList.Where(o => o.Id == Globals.SelectedStudent.Id).FirstOrDefault();

			if (foundStudent.image != null)
			{
				HeaderImage.Source = foundStudent.image;
			}
			else
			{
				HeaderImage.Source = ImageSource.FromFile("NoPhoto.png");
			}

			// Create header
			FormNameLabel1.Text = foundStudent.DisplayName;
			FormNameLabel2.Text = foundStudent.SchoolEnroll;
			try
			{
				string enrollmentStatus = Globals.StudentList.Where(o => o.Id == Globals.SelectedStudent.Id).FirstOrDefault()
					.CurrentEnrollment?.EnrollmentStatus == 2
						? $"{Resx.AppResources.Withdrawn} {Globals.StudentList.Where(o => o.Id == Globals.SelectedStudent.Id).FirstOrDefault().CurrentEnrollment.WithdrawalDate:MM/dd/yy}"
						: string.Empty;
				if (string.IsNullOrEmpty(enrollmentStatus))
				{
					enrollmentStatus = Globals.StudentList.Where(o => o.Id == Globals.SelectedStudent.Id).FirstOrDefault()
							.CurrentEnrollment?.EnrollmentStatus == 0
								? "Projected"
								: string.Empty;
				}
				if (!string.IsNullOrEmpty(enrollmentStatus))
				{
					FormNameLabel2.Text = enrollmentStatus;
				}
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Writes the current time into the first form entry; the form's bindings are expected to
		/// show it.
		/// </summary>
		void StartDateNowButton_Clicked(System.Object sender, System.EventArgs e)
		{
			vm.formData.FirstOrDefault().StartDate = System.DateTime.Now;
		}

		void EndDateNowButton_Clicked(System.Object sender, System.EventArgs e)
		{
			vm.formData.FirstOrDefault().EndDate = System.DateTime.Now;
		}
	}
}
