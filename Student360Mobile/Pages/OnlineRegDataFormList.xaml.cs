/*
 * Builds the online registration screen. It loads the family's registration packet, family data
 * fields and years into Globals, then rebuilds a list of form rows grouped into a household
 * section and one section per student, plus an attachments section for V10 districts. OnAppearing
 * loads the data and may show a rejection alert; MakePage then runs SubmitForms, which may prompt
 * and submit, before bindDataToPage redraws the list and DisableButtons sets the bottom buttons.
 * Tapping a form row records the working form in Globals and opens a modal editor chosen by screen
 * name, while attachment rows offer edit, delete and download until the packet is submitted. The
 * fields InitialLoad, DisplaySubmissionMessage and blnRedirectFromAttachment decide which prompts
 * and reloads happen when the page appears again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Acr.UserDialogs;
using Student360Mobile.CustomControls;
using Student360Mobile.Models;
using Student360Mobile.Pages;
using Student360Mobile.Resx;

namespace Student360Mobile.Pages
{
    public partial class OnlineRegDataFormList : ContentPage
    {
        /// <summary>
        /// Read once from Globals.ORParentType when the page is built. The value "Nonresident
        /// Parent" hides the household parent and address forms and the student-added counts, and
        /// it blocks submission unless the packet is associated to all students.
        /// </summary>
        string _parentType;

        /// <summary>
        /// True until the user taps a form row. The submit prompt and the rejection alert only
        /// appear while it is true, so coming back from a form editor does not repeat them.
        /// SubmitFormTapped sets it back to true.
        /// </summary>
        bool InitialLoad;
        /// <summary>
        /// Set when the rejection alert is shown, so SubmitForms skips its submit prompt in the
        /// same round. SubmitFormTapped clears it.
        /// </summary>
        bool DisplaySubmissionMessage;
        /// <summary>
        /// Set before the attachment editor opens, so OnAppearing does not reload while that modal
        /// is shown or closing. The attachment-complete message clears it and then reloads.
        /// </summary>
        bool blnRedirectFromAttachment;
        /// <summary>
        /// Becomes true once a non-zero Globals.NavigationCode is seen and stays true for the life
        /// of the page. The back header is therefore redrawn on every rebuild, even after the code
        /// has been reset to 0.
        /// </summary>
        bool showBackHeader;

        public OnlineRegDataFormList()
        {
            this.InitializeComponent();
            _parentType = Globals.ORParentType;

            // Starts with prompts enabled, so the first appearance may show the rejection alert or
            // the submit prompt.
            InitialLoad = true;
            DisplaySubmissionMessage = false;

            // In new-family mode the page shows the quick-register message, the form area and a
            // cancel button. CancelFormTapped handles that button by returning to the login page.
            if (Globals.RegisterNewFamily)
            {
                this.Title = AppResources.NewFamilyRegistration;

                QuickRegisterMessageStack.IsVisible = true;
                CancelMetarialIcon.Text = "\ue5c9";
                QRFormStack.IsVisible = true;

                // Records the signed-in user's family id as Globals.FamilyIdUHD for the new
                // family.
                Globals.FamilyIdUHD = Globals.User.FamilyId;
            }

            // When the attachment editor reports completion, the redirect flag is cleared first,
            // because OnAppearing returns early while it is set. OnAppearing is then called
            // directly to refetch the packet and rebuild the list.
            MessagingCenter.Subscribe<Student360Mobile.CustomControls.CommonAddAttachment>(this, "MULTIATTACHMENENTCOMPLETE".ToString(), (sender) =>
            {
                blnRedirectFromAttachment = false;
                OnAppearing();
            });

			//Reset anything in process for add a student from uhd
			Globals.ORAddNewStudentFromUHDYearV10 = null;
			Globals.ORAddNewStudentFromUHD = false;
		}

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // On return from the photo picker or the camera, the page is left as it is: the icon
            // setup and the reload are both skipped.
            if (Globals.ReturningFromPhotoSelectOrCamera == true)
                return;

            SubmitMetarialIcon.Text = "\ue5ca";
            AddStudentMetarialIcon.Text = "\ue147"; // "add_circle"; 

            // While the attachment editor is in use the reload is skipped. The
            // MULTIATTACHMENENTCOMPLETE subscription does the reload instead.
            if (blnRedirectFromAttachment == true)
                return;

            UserDialogs.Instance.ShowLoading(null);

            // All three service calls are started before any of them is awaited, so the requests
            // can overlap. Their results are then stored in Globals, where the rest of this page
            // and the form editors read them.
            Task<List<FamilyDataFields>> FamilyDataFieldListTask = Globals.SisService.GetFamilyDataFields(true);
            Task<OnlineRegistrationDTO> UserPacketTask = Globals.SisService.GetOnlineRegistrationUserPacket();
            Task<List<Year>> ORYearTask = Globals.SisService.GetUserYears();

            await Task.WhenAll(UserPacketTask, FamilyDataFieldListTask, UserPacketTask);

            Globals.FamilyDataFieldsList = await FamilyDataFieldListTask;
            Globals.ORUserPackets = await UserPacketTask;
            Globals.YearList = await ORYearTask;

            // Made visible here; DisableButtons recomputes it at the end of MakePage.
            BottomFormStack.IsVisible = true;

            UserDialogs.Instance.HideLoading();

            // Handle Rejected Forms
            if (InitialLoad == true && Globals.ORUserPackets.PacketRejected == true && Globals.NavigationCode == 0)
            {
                // The alert needs a first load, a rejected packet and a NavigationCode of 0. It is
                // skipped for a non-V10 nonresident parent not associated to all students, the
                // same case that SubmitForms leaves alone. Setting DisplaySubmissionMessage stops
                // the submit prompt from following this alert.
                if (Globals.DistrictLogin.V10 == true || _parentType != "Nonresident Parent" || Globals.ORUserPackets.AssociatedToAllStudents == true)
                {
                    DisplaySubmissionMessage = true;
                    await DisplayAlert("Resubmission Required",
                        "Your forms were rejected and you should have received an email detailing what needs to be changed." +
                        "\n\n" +
                        "After you have made the corrections, use the \"Submit Forms\" button in the lower right corner of the screen to resubmit the forms.",
                        "OK");
                }
            }

            // Not awaited: OnAppearing returns while the submit prompt and the rebuild carry on.
            MakePage();
        }

        /// <summary>
        /// Runs the optional submit step, then rebuilds the list and sets the buttons. Every path
        /// of SubmitForms returns true, so the rebuild runs after each call. DisableButtons runs
        /// last in every case and uses the packet as refreshed by any submission.
        /// </summary>
        async void MakePage()
        {
            // Submit forms and get the user packet again if needed to reset the ready to submit status
            bool bReadyToContinueProcessing = await SubmitForms();

            if (bReadyToContinueProcessing == true)
            {
                UserDialogs.Instance.ShowLoading(null);

                bindDataToPage();

                UserDialogs.Instance.HideLoading();
            }

            DisableButtons();
        }

        /// <summary>
        /// Offers to submit a packet that is ready but not yet sent. After a submission attempt it
        /// refetches Globals.ORUserPackets, so Status and the ready flag match the service. Every
        /// path returns true.
        /// </summary>
        async Task<bool> SubmitForms()
        {
            // Do not submit the forms if not an Offical Parent
            if (Globals.DistrictLogin.V10 == false && _parentType == "Nonresident Parent" && Globals.ORUserPackets.AssociatedToAllStudents == false)
                return true;

            // The prompt needs all four conditions: no rejection alert this round, all forms
            // complete (PacketIsReadyToSubmit), the packet not yet submitted (Status false), and
            // either a first load or an explicit Submit tap. Answering No changes nothing.
            if (DisplaySubmissionMessage == false && Globals.ORUserPackets.PacketIsReadyToSubmit == true && Globals.ORUserPackets.Status == false && InitialLoad == true)
            {
                bool blnResult = await DisplayAlert("Submit Forms ?",
                        "All forms are marked complete but have not yet been submitted to the schools. \n\n Do you want to submit the forms now?",
                        "Yes",
                        "No");

                if (blnResult == true)
                {
                    // The service result says whether the submission succeeded. Either outcome is
                    // reported to the user, and the packet is refetched in both cases.
                    if (await Globals.SisService.SubmitOnlineRegistrationPacket(Globals.ORUserPackets.Id))
                        await DisplayAlert("Congratulations",
                            "Your forms have been successfully submitted." +
                            "\n\nThe forms will now be reviewed by the school district. If any changes need to be made, you will receive an email letting you know. Otherwise, you will receive an email telling you the forms have been accepted and the process is complete." +
                            "\n\n Thank you for using Online Registration.",
                            "OK");
                    else
                        await DisplayAlert(Resx.AppResources.Error, "Your forms could not be submitted. Please try again later.", "OK");

                    UserDialogs.Instance.ShowLoading(null);

                    // The refetch lets DisableButtons see the new Status. After a successful
                    // submission the submit button hides, because Status is no longer false.
                    Task<OnlineRegistrationDTO> UserPacketTask = Globals.SisService.GetOnlineRegistrationUserPacket();
                    await Task.WhenAll(UserPacketTask);

                    Globals.ORUserPackets = await UserPacketTask;

                    UserDialogs.Instance.HideLoading();

                    return true;
                }
                else
                    return true;
            }
            else
                return true;
        }

        /// <summary>
        /// Clears mainStack and rebuilds the page from Globals.ORUserPackets: the optional back
        /// header, the nonresident notice, the household section (StudentId 0), one section per
        /// student, then V10 attachments. It is also called after an attachment delete, so it must
        /// not rely on any earlier children.
        /// </summary>
        void bindDataToPage()
        {
            mainStack.Children.Clear();

            // Starts at 0 so that household forms (StudentId 0) met in the loop below do not add a
            // second household section.
            int OldStudentID = 0;

            // Make Header
            if (Globals.NavigationCode != 0)
                showBackHeader = true;

            // Resetting NavigationCode to 0 lets later appearances show the rejection alert, while
            // showBackHeader keeps the header on each rebuild.
            if (showBackHeader)
            {
                Globals.NavigationCode = 0;

                StackLayout topStack = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Start,
                    BackgroundColor = IxroliaColors.IxroliaBlue,
                    HeightRequest = 57,
                    Orientation = StackOrientation.Horizontal,
                };

                Label leftPointer = new Label()
                {
                    Text = "\ue5c4",
                    Style = (Style)Application.Current.Resources["MetarialIconBig"],
                    TextColor = Color.WhiteSmoke,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                };
                var tapleft = new TapGestureRecognizer();
                // Replacing Application.Current.MainPage discards this page and its navigation
                // stack and shows the student home page.
                tapleft.Tapped += (s, e) =>
                {
                    StudentMasterDetailPage homePage = new StudentMasterDetailPage();
                    Application.Current.MainPage = homePage;
                };
                leftPointer.GestureRecognizers.Add(tapleft);
                topStack.Children.Add(leftPointer);

                topStack.Children.Add(new Label()
                {
                    Text = "Online Registration",
                    Style = (Style)Application.Current.Resources["pageHeaderLabel"],
                    Margin = new Thickness(20, 0, 0, 0),
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center
                });

                mainStack.Children.Add(topStack);
            }

            // Uses the same condition under which SubmitForms skips submitting and DisableButtons
            // hides the submit button. In that case a non-V10 nonresident parent not associated to
            // all students sees a red notice.
            if (Globals.DistrictLogin.V10 == false && _parentType == "Nonresident Parent" && Globals.ORUserPackets.AssociatedToAllStudents == false)
            {
                mainStack.Children.Add(new Label()
                {
                    Text = AppResources.ORNonResMessage,
                    Style = (Style)Application.Current.Resources["minorLabel"],
                    Margin = new Thickness(3, 8, 3, 8),
                    TextColor = Color.Red,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.WordWrap,
                    VerticalOptions = LayoutOptions.Center
                });
            }

            // Add main user data
            AddFormsForStudent("Household of " + Globals.ORUserPackets.UserName, 0);

            // Add Students
            foreach (OnlineRegistrationFormsDTO o in Globals.ORUserPackets.OnlineRegistrationForms)
            {
                // A new section starts whenever StudentId differs from the previous form's, so
                // each student's forms are expected in one run. For example, ids 0,0,5,5,7 give
                // sections for students 5 and 7 after the household. AddFormsForStudent then
                // collects all of that student's forms itself.
                if (OldStudentID != o.StudentId)
                {
                    OldStudentID = o.StudentId;
                    // The section header is the name of the active student whose Id matches the
                    // form's StudentId.
                    AddFormsForStudent(Globals.ORUserPackets.OnlineRegistrationActiveStudents.Where(s => s.Id == OldStudentID).FirstOrDefault().StudentName, o.StudentId);
                }
            }

            // Attachments are listed only for V10 districts.
            if (Globals.DistrictLogin.V10 == true)
                AddAttachmentsForV10();
        }

        /// <summary>
        /// Creates forms entries for forms.
        /// </summary>
        /// <param name="headerName"></param>
        /// <param name="StudentId"></param>
        void AddFormsForStudent(string headerName, int StudentId)
        {
            // A student with no forms gets no header at all.
            bool datafound = Globals.ORUserPackets.OnlineRegistrationForms.Where(o => o.StudentId == StudentId).Any();

            if (datafound == true)
            {
                // Headers
                mainStack.Children.Add(new StackLayout()
                {
                    BackgroundColor = IxroliaColors.SelectedMenuBackgroundColor,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children =
                                        {
                                            new Label()
                                            {
                                                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                                                FontFamily = Utilities.BoldFont(),
                                                Margin = new Thickness(8, 8, 8, 8),
                                                HorizontalOptions = LayoutOptions.Center,
                                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                                VerticalTextAlignment = TextAlignment.Center,
                                                Style = (Style)Application.Current.Resources["sectionHeaderLabel"],
                                                Text = headerName,
                                            }
                                        }
                });

                // Rows are laid out in pairs: row n holds the form text and a caret, and row n+1
                // holds a separator spanning both columns. For example, after three shown forms,
                // rows 0 to 5 are filled.
                Grid defaultItems = GetFormsGrid();
                StackLayout mf;
                int rowcount = 0;

                // A complete form reads "Complete" before the packet is submitted and "Submitted"
                // after. An incomplete form always reads "Incomplete" in red.
                string datetext = "Complete";
                if (Globals.ORUserPackets.Status == true)
                    datetext = "Submitted";

                foreach (OnlineRegistrationFormsDTO _form in Globals.ORUserPackets.OnlineRegistrationForms.Where(o => o.StudentId == StudentId).OrderBy(o => o.Sequence))
                {
                    // A nonresident parent does not see the Household Parents or Household
                    // Addresses forms; every other parent type sees all forms.
                    if (_parentType != "Nonresident Parent" || (_form.ScreenName != "Household Parents" && _form.ScreenName != "Household Addresses"))
                    {
                        string StudentAddedText = "";
                        // For example, a "Student Information" form with StudentAdded 2 is titled
                        // "Student Information 2 Added". A count of 0 adds nothing.
                        if (_parentType != "Nonresident Parent" && _form.ScreenName.Contains("Student Information") == true && _form.StudentAdded > 0)
                            StudentAddedText = " " + _form.StudentAdded.ToString() + " Added";

                        // name, date stack
                        mf = new StackLayout
                        {
                            Padding = 5,
                            Orientation = StackOrientation.Vertical,
                            Children =
                                            {
                                                new Label() {
                                                    Text = _form.ScreenName + StudentAddedText,
                                                    Style = (Style)Application.Current.Resources["sectionHeaderLabel"],
                                                },
                                                new StackLayout()
                                                {
                                                    Orientation = StackOrientation.Horizontal,
                                                    Children =
                                                    {
                                                        new Label() {
                                                            Text = _form.Status == true ? datetext : "Incomplete",
                                                            Style = (Style)Application.Current.Resources["minorLabel"],
                                                            TextColor = _form.Status == true ? IxroliaColors.FontColor : Color.Red
                                                        },
                                                        new Label() {
                                                            Text = _form.LastUpdated == DateTime.MinValue ? "" : "Last Updated: " + _form.LastUpdated.ToString("MM/dd/yy"),
                                                            Style = (Style)Application.Current.Resources["minorLabel"],
                                                            TextColor = _form.Status == true ? IxroliaColors.FontColor : Color.Red
                                                        }
                                                    }
                                                }
                                            }
                        };

                        defaultItems.Children.Add(mf, 0, rowcount);
                        defaultItems.Children.Add(new Image() { Source = "rightcaret.png", HeightRequest = 30, Aspect = Aspect.AspectFit }, 1, rowcount);

                        rowcount++;

                        // Adds the definition for the separator row placed next. The two Add calls
                        // per form keep the row definitions one ahead of rowcount: after k forms
                        // there are 2k+1 definitions, with the last one empty.
                        defaultItems.RowDefinitions.Add(new RowDefinition() { Height = Device.RuntimePlatform == Device.Android ? GridLength.Auto : GridLength.Auto }); // Necessary for gracefully splitting lines in Android and symetry in both

                        BoxView bv = new BoxView()
                        {
                            Style = (Style)Application.Current.Resources["separator"],
                            Margin = new Thickness(0, 0, 0, 0)  // left, top, right, bottom
                        };
                        defaultItems.Children.Add(bv, 0, rowcount);
                        Grid.SetColumnSpan(bv, 2);

                        // Sets Globals.SetupORForms as soon as any form row is built.
                        Globals.SetupORForms = true;

                        var tapGestureRecognizer = new TapGestureRecognizer();
                        // Each handler captures its own iteration's _form, so every row opens its
                        // own form.
                        tapGestureRecognizer.Tapped += async (s, e) =>
                        {
                            // Leaving for a form editor turns off the first-load prompts, so
                            // coming back does not show the rejection alert or the submit prompt
                            // again.
                            InitialLoad = false;

                            Globals.ORCurrentWorkingFormId = _form.Id;
                            Globals.ORCurrentWorkingFormName = _form.ScreenName;
                            Globals.ORStudent = new OnlineRegistrationStudentDTO();
                            Globals.ORNewItem = false;

                            // The working sequence is the tapped form's Sequence plus one; for
                            // example, 3 gives 4. The lookup matches on both Id and ScreenName.
                            Globals.ORCurrentWorkingSeq = Globals.ORUserPackets.OnlineRegistrationForms.Where(o => o.Id == _form.Id && o.ScreenName == _form.ScreenName).FirstOrDefault().Sequence + 1;

                            // The key is the lower-cased screen name with "(system)" removed and
                            // trimmed, so "Student Information (System)" becomes "student
                            // information". Health/medical opens nothing, and any name not listed
                            // opens the custom form page.
                            switch ((_form.ScreenName).ToLower().Replace("(system)", "").Trim())
                            {
                                case "household addresses":
                                case "addresses":
                                    await Navigation.PushModalAsync(new OnlineRegHouseholdAddressUpdate());
                                    break;
                                case "student information":
                                    await Navigation.PushModalAsync(new OnlineRegStudentInfoUpdate());
                                    break;
                                case "emergency contacts":
                                    await Navigation.PushModalAsync(new OnlineRegEmergencyContactUpdate());
                                    break;

                                case "non-resident parents":
                                    await Navigation.PushModalAsync(new OnlineRegNonResidentParentUpdate());
                                    break;
                                case "household parents":
                                case "parent/contact information":
                                    await Navigation.PushModalAsync(new OnlineRegHouseholdParentUpdate());
                                    break;
                                case "health/medical":
                                    break;
                                default:
                                    await Navigation.PushModalAsync(new OnlineRegCustomForm());
                                    break;
                            }
                        };
                        mf.GestureRecognizers.Add(tapGestureRecognizer);

                        // The grid joins mainStack with the first shown form only. If every form
                        // is filtered out, the header appears with no grid under it.
                        if (!mainStack.Children.Contains(defaultItems))
                            mainStack.Children.Add(defaultItems);

                        rowcount++;

                        defaultItems.RowDefinitions.Add(new RowDefinition() { Height = Device.RuntimePlatform == Device.Android ? GridLength.Auto : GridLength.Auto }); // Necessary for gracefully splitting lines in Android and symetry in both
                    }
                }
            }
        }

        /// <summary>
        /// Builds the attachments section from Globals.ORUserPackets.OnlineRegistrationAttachments:
        /// a header plus two grid rows per attachment, laid out the same way as in
        /// AddFormsForStudent. The section is added to mainStack only when at least one attachment
        /// exists.
        /// </summary>
        void AddAttachmentsForV10()
        {
            StackLayout defaultItems = new StackLayout();

            // Headers
            StackLayout mf = new StackLayout()
            {
                BackgroundColor = IxroliaColors.SelectedMenuBackgroundColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                                        {
                                            new Label()
                                            {
                                                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                                                FontFamily = Utilities.BoldFont(),
                                                Margin = new Thickness(8, 8, 8, 8),
                                                HorizontalOptions = LayoutOptions.Center,
                                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                                VerticalTextAlignment = TextAlignment.Center,
                                                Style = (Style)Application.Current.Resources["sectionHeaderLabel"],
                                                Text = AppResources.Attachments,
                                            }
                                        }
            };
            defaultItems.Children.Add(mf);

            int rowcount = 0;
            Grid defaultItemsRows = GetFormsGrid();
            bool attachmentsFound = false;

            foreach (OnlineRegistrationAttachmentsDTO attach in Globals.ORUserPackets.OnlineRegistrationAttachments)
            {
                string _Name = "";
                // Chooses the owner name for the row. The current user's member id gives the
                // household label, a student whose PeopleId matches gives that student's name, and
                // any other member leaves the name empty.
                if (attach.MemberId == Globals.ORUserPackets.CurrentUserMemberId)
                    _Name = "Household of " + Globals.ORUserPackets.UserName;
                else if (Globals.ORUserPackets.OnlineRegistrationActiveStudents.Where(o => o.PeopleId == attach.MemberId).Any())
                    _Name = Globals.ORUserPackets.OnlineRegistrationActiveStudents.Where(o => o.PeopleId == attach.MemberId).FirstOrDefault().StudentName;

                StackLayout descriptionStack = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        new Label() {
                            Text = attach.AttachmentDescription,
                            Style = (Style)Application.Current.Resources["minorLabel"],
                        },
                    }
                };
                // A required attachment gets a red asterisk after its description.
                if (attach.AttachmentRequired == true)
                {
                    descriptionStack.Children.Add(new Label() {
                            Text = "*",
                            Style = (Style)Application.Current.Resources["minorLabel"],
                            TextColor = (Color.Red)
                        });
                }

                // name, date stack
                mf = new StackLayout
                {
                    Padding = 3,
                    Orientation = StackOrientation.Vertical,
                    Children =
                                {
                                    new Label() {
                                        Text = _Name, 
                                        Style = (Style)Application.Current.Resources["sectionHeaderLabel"],
                                        HorizontalOptions = LayoutOptions.StartAndExpand,
                                        FontAttributes = FontAttributes.Bold,
                                    },
                                    descriptionStack
                                }
                };
                mf.Children.Add(new Label()
                {
                    Text = attach.AttachmentNotes,
                    Style = (Style)Application.Current.Resources["minorLabel"]
                });

                mf.Children.Add(new Label()
                {
                    Text = attach.FileDescription,
                    Style = (Style)Application.Current.Resources["minorLabel"],
                });
                // An empty FileName shows a red placeholder; a file name shows in blue.
                mf.Children.Add(new Label()
                {
                    Text = attach.FileName == "" ? "[No file attached]" : attach.FileName,
                    Style = (Style)Application.Current.Resources["minorLabel"],
                    TextColor = attach.FileName == "" ? Color.Red : Color.Blue,
                });

                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += async (s, e) =>
                {
                    // Once the packet is submitted (Status true), tapping does nothing; the
                    // recognizer is also only attached while Status is false.
                    if (Globals.ORUserPackets.Status == false)
                    {
                        string[] choices = { "Edit" };
                        // Without a file only Edit is offered; with a file, Download and Delete
                        // are offered as well. Cancel, or dismissing the sheet, matches no case.
                        if (attach.FileName != "")
                        {
                            choices = new string[] { "Download", "Edit", "Delete" };
                        }

                        var action = await DisplayActionSheet("", "Cancel", null, choices);

                        switch (action)
                        {
                            case "Edit":
                                // Set before the modal opens so that OnAppearing skips the reload.
                                // The completion message from CommonAddAttachment clears it again.
                                blnRedirectFromAttachment = true;

                                CommonAttachment ca = new CommonAttachment();
                                // Passes the current file data, names and ids to the editor. RowId
                                // carries the attachment id, RowId2 the member id, and
                                // RedirectFrom names this page.
                                ca.DocumentBase64 = attach.MyFileBase64String;
                                ca.ShowDocumentType = false;
                                ca.FileName = string.IsNullOrEmpty(attach.FileName) ? "" : attach.FileName;
                                ca.RedirectFrom = "OnlineRegDataFormList";
                                ca.FieldDescription = attach.FileDescription;
                                ca.RowId = attach.Id;
                                ca.RowId2 = attach.MemberId;
                                ca.DocumentId = attach.DocumentFileId;

                                await Navigation.PushModalAsync(new CommonAddAttachment(ca));
                                break;
                            case "Delete":
                                UserDialogs.Instance.ShowLoading(null);
                                // After the delete, the packet is refetched and the list rebuilt
                                // so the removed file no longer appears. The bottom buttons are
                                // not recomputed here.
                                await Globals.SisService.DeleteOnlineRegistrationAttachment(attach.DocumentFileId);
                                // Force page to reload inorder to reset data being used.
                                Task<OnlineRegistrationDTO> UserPacketTask = Globals.SisService.GetOnlineRegistrationUserPacket();
                                await Task.WhenAll(UserPacketTask);
                                Globals.ORUserPackets = await UserPacketTask;

                                UserDialogs.Instance.HideLoading();
                                bindDataToPage();
                                break;
                            case "Download":
                                // Opens the stored Base64 data under its file name, with a MIME
                                // type that MimeTypes.GetMimeType derives from that name.
                                await Utilities.ShowDocument(attach.FileName, attach.MyFileBase64String, MimeTypes.GetMimeType(attach.FileName));
                                break;
                        }
                    }
                };

                if (Globals.ORUserPackets.Status == false)
                    mf.GestureRecognizers.Add(tapGestureRecognizer);

                defaultItemsRows.Children.Add(mf, 0, rowcount);
                defaultItemsRows.Children.Add(new Image() { Source = "rightcaret.png", HeightRequest = 30, Aspect = Aspect.AspectFit }, 1, rowcount);

                rowcount++;

                defaultItemsRows.RowDefinitions.Add(new RowDefinition() { Height = Device.RuntimePlatform == Device.Android ? GridLength.Auto : GridLength.Auto }); // Necessary for gracefully splitting lines in Android and symetry in both

                BoxView bv = new BoxView()
                {
                    Style = (Style)Application.Current.Resources["separator"],
                    Margin = new Thickness(0, 0, 0, 0)  // left, top, right, bottom
                };
                defaultItemsRows.Children.Add(bv, 0, rowcount);
                Grid.SetColumnSpan(bv, 2);

                rowcount++;

                attachmentsFound = true;
                defaultItemsRows.RowDefinitions.Add(new RowDefinition() { Height = Device.RuntimePlatform == Device.Android ? GridLength.Auto : GridLength.Auto }); // Necessary for gracefully splitting lines in Android and symetry in both
            }

            defaultItems.Children.Add(defaultItemsRows);

            // With no attachments, the header stack is dropped and nothing is added.
            if (attachmentsFound == true)
                mainStack.Children.Add(defaultItems);
        }

        /// <summary>
        /// Gets a new grid for forms
        /// </summary>
        /// <returns></returns>
        Grid GetFormsGrid()
        {
            // Two columns: a star column that takes the remaining width for the text, and an Auto
            // column for the caret image. One Auto row exists from the start, and callers add more
            // as they place items.
            return new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Auto}
                },
                RowDefinitions =
                {
                    new RowDefinition() {Height = Device.RuntimePlatform == Device.Android ? GridLength.Auto : GridLength.Auto }  // Necessary for gracefully splitting lines in Android and symetry in both
                }
            };
        }
        protected void ToolbarBackButton_Clicked(object sender, EventArgs e)
        {
            // Replacing MainPage, rather than popping, returns to the student home page and drops
            // this page.
            StudentMasterDetailPage homePage = new StudentMasterDetailPage();
            Application.Current.MainPage = homePage;
        }
        /// <summary>
        /// Resets the first-load and rejection flags so SubmitForms shows its prompt again. It then
        /// refreshes the buttons from the packet that SubmitForms may have refetched; the form rows
        /// are not rebuilt here.
        /// </summary>
        async private void SubmitFormTapped(object sender, EventArgs e)
        {
            InitialLoad = true;
            DisplaySubmissionMessage = false;

            // Submit forms normally then get the user packet again
            await SubmitForms();

            DisableButtons();
        }

        /// <summary>
        /// Sets the bottom bar from the packet. Submit shows when the packet is ready and
        /// unsubmitted, except for a non-V10 nonresident parent not associated to all students. Add
        /// Student shows only for V10 districts that allow existing families to add students, while
        /// the packet is unsubmitted. The bottom stack shows when either button does.
        /// </summary>
        void DisableButtons()
        {
            SubmitFormStack.IsVisible = ((Globals.ORUserPackets.PacketIsReadyToSubmit == true && Globals.ORUserPackets.Status == false) ? true : false);

            if (SubmitFormStack.IsVisible == true && Globals.DistrictLogin.V10 == false && _parentType == "Nonresident Parent")
            {
                if (Globals.ORUserPackets.AssociatedToAllStudents == false)
                {
                    SubmitFormStack.IsVisible = false;
                }
            }

            if (Globals.DistrictLogin.V10 == false)
                AddStudentFormStack.IsVisible = false;
            else
                AddStudentFormStack.IsVisible = (Globals.DistrictLogin.AllowExistingFamiliesToAddNewStudentsInOR == true && Globals.ORUserPackets.Status == false) ? true : false;

            BottomFormStack.IsVisible = (SubmitFormStack.IsVisible == true || AddStudentFormStack.IsVisible == true) ? true : false;
        }

		/// <summary>
		/// Opens the V10 add-student page as a modal. DisableButtons only shows this button when
		/// V10 is on.
		/// </summary>
		async private void AddStudent_Tapped(object sender, EventArgs e)
		{
			// V10 Only
			await Navigation.PushModalAsync(new OnlineRegStudentAddV10());
		}

		/// <summary>
		/// Shown in new-family mode. Replaces the app's root with a new login page inside a
		/// NavigationPage, discarding this page.
		/// </summary>
		void CancelFormTapped(object sender, EventArgs e)
        {
            Application.Current.MainPage = new NavigationPage(new LoginPage("", ""));
        }
    }
}
