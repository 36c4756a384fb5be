/*
 * Lists the selected student's documents in grouped form and opens a document when its row is
 * tapped or its view button is clicked. Each time the page appears it replaces the small header.
 * It reloads the list only on the first load or when the selected student has changed, and a
 * failed load sets the page to retry on its next appearance. A document opens from its inline
 * base64 content if it has any; otherwise its attachment is fetched from the service first. Alerts
 * follow messaging center messages: one subscription lasts from construction, the other only while
 * the page is visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Student360Mobile.GroupedCollections;
using Student360Mobile.Models;
using Acr.UserDialogs;
using System.Threading.Tasks;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StudentDocumentsPage : ContentPage
    {
        /// <summary>
        /// Starts true and is cleared before loading; MakePage's catch sets it back to true so the
        /// next appearance loads again.
        /// </summary>
        bool _firstTime;
        /// <summary>
        /// Holds the id of the student whose documents are shown, so the page can skip a reload for
        /// that same student.
        /// </summary>
        int _oldStuId;
        /// <summary>
        /// Holds the current header so it can be removed before a new one goes into row 0.
        /// </summary>
        View _header;
        
        public StudentDocumentsPage()
        {
            InitializeComponent();
            _firstTime = true;
            MessagingCenter.Subscribe<string>(this, "NOVIEWER", (sender) =>
            {
                DisplayAlert(Resx.AppResources.NoViewer, Resx.AppResources.NoViewerMessage, "OK");
            });
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Subscribed on each appearance and removed in OnDisappearing, so this alert shows
            // only while the page is on screen.
            MessagingCenter.Subscribe<Services.VelneVoService>(this, "NOTC", (sender) =>
            {
                DisplayAlert(Resx.AppResources.NOTC, Resx.AppResources.NOTCMessage, "OK");
            });

            // When this flag is set the page pops itself without animation, and the rest of the
            // method still runs.
            if (Globals.StaffHomePressed)
            {
                await Navigation.PopAsync(false);
            }

            if (_header != null)
            {
                PageGrid.Children.Remove(_header);
            }
            _header = Utilities.SmallHeader();
            PageGrid.Children.Add(_header, 0, 0);

            // For example, coming back to the page while student 42 is still selected skips the
            // reload, but selecting student 43 loads again.
            if ((_firstTime == false) && (_oldStuId == Globals.SelectedStudent.Id))
            {
                return;
            }

            _firstTime = false;
            _oldStuId = Globals.SelectedStudent.Id;

            await MakePage();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<Services.VelneVoService>(this, "NOTC");
        }

        List<StudentDocument> _documents;
        async Task MakePage()
        {
            UserDialogs.Instance.ShowLoading();
            try
            {
                _documents = await Globals.SisService.GetStudentDocuments(false);
                // With no comparer given, this sort uses StudentDocument's own comparison to set
                // the order before grouping.
                _documents.Sort();
                DocumentsListView.ItemsSource = GroupCollections.GroupDocuments(_documents);
            }
            catch (Exception ex)
            {
                _firstTime = true;
                Utilities.DebugTrace(ex.Message);
            }
            finally
            {
                UserDialogs.Instance.HideLoading();
            }
        }

        async void OnDocumentsListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (DocumentsListView.SelectedItem == null)
            {
                return;
            }

            var document = DocumentsListView.SelectedItem as StudentDocument;
            // Clearing the selection lets the same row be tapped again, and the null check above
            // ignores the change event this raises.
            DocumentsListView.SelectedItem = null;

            await ShowDocument(document);
        }

        static async Task ShowDocument(StudentDocument document)
        {
            try
            {
                // A document with no inline content is fetched by its id from the
                // "/studentdocuments" attachment path while a loading indicator shows.
                if (string.IsNullOrEmpty(document.FileBase64))
                {
                    UserDialogs.Instance.ShowLoading();
                    var attachment = await Globals.SisService.GetAttachment(document.DocumentId, "/studentdocuments");
                    UserDialogs.Instance.HideLoading();
                    await Utilities.ShowDocument(attachment.DocumentName, attachment.DocumentBase64, attachment.DocumentMimeType);
                }
                else
                {
                    await Utilities.ShowDocument(document.FileName, document.FileBase64, document.FileType);
                }
            }
            catch (Exception ex)
            {
                // Hides the indicator in case the attachment fetch failed while it was showing.
                UserDialogs.Instance.HideLoading();
                Utilities.DebugTrace(ex.Message);
            }
        }

        async void ViewButton_Clicked(object sender, EventArgs e)
        {
            var button = sender as Button;
            // Each button holds a document id in its ClassId, and that id is looked up in the
            // loaded list; if nothing matches, nothing opens.
            var document = _documents.FirstOrDefault(d => d.DocumentId == button?.ClassId);
            if (document != null)
            {
                await ShowDocument(document);
            }
        }
   }
}
