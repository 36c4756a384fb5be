using System;
using System.Xml.Serialization;
using Plugin.SimpleAudioPlayer;
using Student360Mobile.Helpers;
using Student360Mobile.Models;
using Student360Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Student360Mobile.CustomControls;
using Acr.UserDialogs;
using Student360Mobile.Services;
using System.Net;
using static System.Net.WebRequestMethods;
using System.Xml.XPath;
#if FRMA_OTHER_VERSION
using static Student360Mobile.Helpers.Enums;
#endif

namespace Student360Mobile.Pages
{
    public partial class FRMACustomForm : ContentPage
    {
#if FRMA_OTHER_VERSION // the household-form version of this page (ctor(int, StudentViewModel), its view models and handlers): nothing here calls it; FRMACustomForm.Wizard.xaml.cs holds the copy the callers fit
        #region Declaration
        /// <summary>
        /// Holds the meal type of the current
        /// </summary>
        Enums.FormType mealType;
        /// <summary>
        /// specified the form is in read mode or normal mode
        /// </summary>
        int readMode;
        /// <summary>
        /// Details View Model 
        /// </summary>
        FormDetailsViewModel detailsViewModel;
        /// <summary>
        /// Form View Model
        /// </summary>
        FormViewModel formViewModel;
        /// <summary>
        /// HouseHold view Model
        /// </summary>
        HouseholdViewModel hHViewModel;
        /// <summary>
        /// Page Current Status
        /// </summary>
        PageStatus pageStatus;
        /// <summary>
        /// the having household student of the form
        /// </summary>
        StudentViewModel householdStudent;
        /// <summary>
        /// response id of the current form
        /// </summary>
        int responseId = 0;
        /// <summary>
        /// view form object
        /// </summary>
        HouseholdFormViewModel viewResponse;

        ConfigSettingViewModel configSetting;
        #endregion

        #region Events
        /// <summary>
        /// Constructor of FRMACustomForm
        /// </summary>
        /// <param name="formViewMode">screen mode</param>
        public FRMACustomForm(int formViewMode, StudentViewModel student)
        {
            this.householdStudent = student;
            // Intiallizing the referral object
            viewResponse = HouseholdFormViewModel.viewForm;
            // Initializing screen readmode 
            readMode = formViewMode;
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, AppResource.backCap);
            mealType = new HouseholdFormViewModel().getFormType(FormCode.FRM_A);
            this.BackgroundColor = Color.FromHex(Helpers.Settings.BackgroundColor);
            this.pageStatus = PageStatus.CustomForm;
            if (readMode == 2)
            {
                SubmitButtonStack.IsVisible = false;
                CancelStack.IsVisible = false;
                CustomButtonStack.IsVisible = false;
                FooterButtonStack.IsVisible = false;
            }
            else
            {
                CustomButtonStack.IsVisible = true;
                FooterButtonStack.IsVisible = true;
                GoneToStep = 0;
            }

            if (readMode != (int)FormProcessType.Edit)
            {
                GoneToStep = 0;
            }

            if (Settings.DistrictRun && Helpers.Settings.AppSettings == null)
            {
                configSetting = new HouseholdFormViewModel().getConfigSetting();
            }
            else
            {
                configSetting = Helpers.Settings.AppSettings;
            }          
        }

        public int GoneToStep { get; private set; }
        public bool GoFinishLater { get; private set; }

        protected override void OnAppearing()
        {
            // seting title to the header
            this.FormTitleLabel.Text = "Contact Us Document";
            this.AddIconStack.IsVisible = false;
            this.LeftIconStack.IsVisible = true;
            this.RightIconStack.IsVisible = false;
            this.StepperRow.Height = new GridLength(0);
            this.SaveFinishLaterMetarialIcon.IsVisible = false;
            this.SaveFinishLaterMetarialLabel.IsVisible = false;
            // this step manager tells how many ssteps and which step to open
            StepsManagerModel model = new HouseholdFormViewModel().getMealApplicationForm();
            // Initializing the step bar and form elements. 
            this.StepsBar.StepsCount = model.STEPVIEWMODEL.Count;
            this.StepsBar.StepBindableProperties();
            this.StepsBar.StepWidth = 40;
            this.StepsBar.Step = 0;
            this.StepsName.HorizontalOptions = LayoutOptions.StartAndExpand;
            this.StepsName.Margin = new Thickness(12, 0, 0, 4);
            this.CancelMaterialIcon.FontSize = 18;
            this.CancelMaterialIcon.TextColor = Color.White;
            this.StepsName.TextColor = Color.White;
            this.StepsBar.IsEnabled = true;
            // Since this is a custom form, we are on step 0 - Contact U form
            this.StepsBar.Step = 0;
            this.SubmitMaterialIcon.IsVisible = true;
            this.SubmitLabelText.IsVisible = true;
            this.NextButton.IsVisible = true;
            this.AddMetarialIcon.IsVisible = false;
            this.AddtMaterialLabel.IsVisible = false;
            this.LeftMaterialLabel.Text = "Previous";
            this.PreviousButton.IsVisible = false;
            this.LeftMaterialLabel.TextColor = Color.FromHex(configSetting.contrast_button_color);
            this.LeftMaterialLabel.IsEnabled = true;
            if (readMode == (int)FormMode.Add)
            {
                this.SaveFinishLaterStack.IsVisible = true;
                this.SaveFinishLaterMetarialIcon.IsVisible = true;
                this.SaveFinishLaterMetarialLabel.IsVisible = true;
                this.LeftMetarialIcon.IsVisible = false;
                this.LeftMaterialLabel.IsVisible = false;
                this.AdultInfoLabel.IsVisible = false;
                this.AdultInfoListView.IsVisible = false;
                this.LabelAddress.IsVisible = false;
                this.AddressEntry.IsVisible = false;
                this.LabelPhone.IsVisible = false;
                this.PhoneEntry.IsVisible = false;
                this.LabelAlternativeContact.IsVisible = false;
                this.AlternativeContactEntry.IsVisible = false;
                this.LabelEmail.IsVisible = false;
                this.EmailEntry.IsVisible = false;
                this.AddressIfOutdoorCB.IsVisible = false;
            }
            if (readMode != 2)
            {
                if (formViewModel == null)
                {
                    formViewModel = new FormViewModel(this.householdStudent, detailsViewModel, mealType, (int)FormMode.Add, 0, HouseholdFormViewModel.InCompleteForm, this.verificationComments);
                }

                if (hHViewModel != null)
                {
                    formViewModel.Submission_Incomplete = false;
                }

                formViewModel.FormResponse.schoolCode = hHViewModel != null && hHViewModel.HouseholdResponseForm != null
                    && hHViewModel.HouseholdResponseForm.schoolCode != null ?
                    hHViewModel.HouseholdResponseForm.schoolCode : this.householdStudent.SCHOOL_NAME ?? "";
                formViewModel.FormResponse.syear = householdStudent.SYEAR > 0 ? householdStudent.SYEAR : App.schoolYear;
                this.BindingContext = formViewModel;
            }
            else
            {
                if (this.viewResponse != null && (this.viewResponse.auditTrailStatus == AppResource.VRF || this.viewResponse.auditTrailStatus == "APRF"
                    || this.viewResponse.auditTrailStatus == "DENY" || this.viewResponse.auditTrailStatus == "ACT"))
                {
                    this.pageStatus = PageStatus.VerificationHHPage;
                }

                formViewModel = new FormViewModel(this.householdStudent, detailsViewModel, mealType, (int)FormMode.Read, responseId, HouseholdFormViewModel.ViewForm, null);
                this.BindingContext = formViewModel;
            }
            base.OnAppearing();
        }

        /// <summary>
        /// method checks for the null value of DATEOFBIRTH 
        /// and display the message
        /// </summary>
        /// <param name="date">string value of DATEOFBIRTH</param>
        /// <returns>boolean to display null message in the display</returns>
        protected bool checkForNullValue(string date)
        {
            bool result = true;
            if (!string.IsNullOrEmpty(date))
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Disable children variables to make stepper working at one time
        /// </summary>
        /// <param name="enable">true or false</param>
        private void disableChildrenVariable(bool enable)
        {
        }

        /// <summary>
        /// method runs when the user taps on the continue button
        /// </summary>
        protected async void SubmitButton_Tapped(object sender, EventArgs e)
        {
            if (readMode == 2)
            {
                return;
            }

            // method validates the input fields based on the form type
            bool checkValidation = formViewModel.validateCustomFormFields(mealType);
            if (checkValidation)
            {
                this.formViewModel.FormResponse.DISTRICT_ID = this.householdStudent.DISTRICT_ID;
                var combination = new HouseholdFormViewModel().checkStudentsExisted(this.householdStudent.DISTRICT_ID, this.householdStudent.SYEAR);
            }

            if (checkValidation == true)
            {
                bool result = this.goToNextStep();
            }
        }

        /// <summary>
        /// method runs when the user taps on the Save and finish later button
        /// </summary>
        protected async void SaveFinishLaterButton_Tapped(object sender, EventArgs e)
        {
            UserDialogs.Instance.ShowLoading(AppResource.ldPleaseWaitCap, MaskType.Black);
            bool response = await hHViewModel.FormsResponse.Add().SaveAndFinish();
            UserDialogs.Instance.HideLoading();
            if (response)
            {
                await  Navigation.PopToRootAsync();
            }         
        }
        #endregion

        #region Navigation

        /// <summary>
        /// Method runs when the user taps on the cancel button on the 
        /// bottom of the page
        /// </summary>
        protected async void CancelButton_Tapped(object sender, EventArgs e)
        {
            if (readMode == 2)
            {
                return;
            }

            bool result = await Navigation.BackBtnPopup();
            if (result == true)
            {
                /// resolve the case to remaining the labels' values to previousvalues
                this.StepsBar.Step = 0;
                formViewModel.IsPageLoadingFirstTime = false;
                hHViewModel.Steps.setAllStepNotComplete(AppResource.valWithMaterialIcon);
                this.GoneToStep = 0;
            }

            if (readMode == (int)FormMode.Add)
            {
                /// this to check whether labels values is set or not
                formViewModel.IsPageLoadingFirstTime = false;
                formViewModel.checklabelsValues(mealType);
            }
        }

        /// <summary>
        /// method redirects user to fill out the add student form when tapped
        /// </summary>
        protected void PreviousButton_Tapped(object sender, EventArgs e)
        {
            if (readMode == 2)
            {
                return;
            }
            // enables submit button for the current step - step zero
            formViewModel.AddStudentNameSubmitButtonEnabled = true;
            /// change step bar minior label to inprogress
            this.hHViewModel.Steps.setStepMinorLabelText(StepsBar.Step, AppResource.valWithMaterialIcon);
            /// set the step bar minior label to default for the current step
            this.hHViewModel.Steps.setStepMinorText(StepsBar.Step);
            this.StepsBar.Step -= 1;
        }

        /// <summary>
        /// method redirects user to fill add student form when tapped
        /// </summary>
        protected void AddStudentButton_Tapped(object sender, EventArgs e)
        {
            if (readMode == 2)
            {
                return;
            }

            formViewModel.AddStudentNameSubmitButtonEnabled = true;
            App.Current.MainPage = Helpers.Settings.StartPage ?? new FRMAStartPage();
        }

        /// <summary>
        /// method runs when the user taps on the arrow on the header 
        /// </summary>
        protected async void NextButton_Tapped(object sender, EventArgs e)
        {
            if (readMode == 2)
            {
                return;
            }

            this.goToNextStep();
        }
        #endregion  
#endif

        #region Layout
        // named elements of the page layout
        private Grid FormGrid;
        private RowDefinition TitleRow;
        private RowDefinition StepperRow;
        private RowDefinition FormDetailsRow;
        private RowDefinition FormCustomButton;
        private RowDefinition FormFooterRow;
        private Label FormTitleLabel;
        private StackLayout SubmitButtonStack;
        private Label SubmitMaterialIcon;
        private Label SubmitLabelText;
        private StackLayout CancelStack;
        private Label CancelMaterialIcon;
        private StepProgressBarControl StepsBar;
        private Label StepsName;
        private ScrollView pageScrollView;
        private StackLayout formStack;
        private StackLayout CustomButtonStack;
        private StackLayout AddIconStack;
        private Label AddMetarialIcon;
        private Label AddtMaterialLabel;
        private StackLayout FooterButtonStack;
        private StackLayout LeftIconStack;
        private Label LeftMetarialIcon;
        private Label LeftMaterialLabel;
        private StackLayout SaveFinishLaterStack;
        private Label SaveFinishLaterMetarialIcon;
        private Label SaveFinishLaterMetarialLabel;
        private StackLayout RightIconStack;
        private Label RightMetarialIcon;
        private Label RightMaterialLabel;

        /// <summary>
        /// Builds the page: header with submit and cancel, step bar, form area,
        /// custom button row and footer navigation
        /// </summary>
        private void InitializeComponent()
        {
            this.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            this.Visual = VisualMarker.Material;

            FormGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
            TitleRow = new RowDefinition { Height = new GridLength(70) };
            StepperRow = new RowDefinition { Height = new GridLength(75) };
            FormDetailsRow = new RowDefinition { Height = new GridLength(1, GridUnitType.Star) };
            FormCustomButton = new RowDefinition { Height = GridLength.Auto };
            FormFooterRow = new RowDefinition { Height = new GridLength(75) };
            FormGrid.RowDefinitions.Add(TitleRow);
            FormGrid.RowDefinitions.Add(StepperRow);
            FormGrid.RowDefinitions.Add(FormDetailsRow);
            FormGrid.RowDefinitions.Add(FormCustomButton);
            FormGrid.RowDefinitions.Add(FormFooterRow);
            FormGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // header with title, submit and cancel
            Grid headerGrid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(3),
                BackgroundColor = (Color)GetResource("ixroliaBlue"),
                HorizontalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(headerGrid, 0);
            Grid.SetColumn(headerGrid, 0);
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            StackLayout titleStack = new StackLayout
            {
                Margin = new Thickness(20, 0, 20, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(titleStack, 0);
            FormTitleLabel = new Label
            {
                FontFamily = (string)GetResource("MediumFont"),
                LineBreakMode = LineBreakMode.WordWrap,
                Style = (Style)GetResource("majorLabel"),
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                Text = "Free/Reduced Meal Application",
                VerticalTextAlignment = TextAlignment.Center
            };
            titleStack.Children.Add(FormTitleLabel);
            headerGrid.Children.Add(titleStack);

            SubmitButtonStack = new StackLayout
            {
                Margin = new Thickness(5, 4, 8, 4),
                HorizontalOptions = LayoutOptions.End,
                IsVisible = false,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(SubmitButtonStack, 1);
            TapGestureRecognizer submitTap = new TapGestureRecognizer();
            submitTap.Tapped += SubmitButton_Tapped;
            SubmitButtonStack.GestureRecognizers.Add(submitTap);
            SubmitMaterialIcon = new Label
            {
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)GetResource("MetarialIconBig"),
                TextColor = Color.White,
                VerticalTextAlignment = TextAlignment.Center
            };
            SubmitButtonStack.Children.Add(SubmitMaterialIcon);
            SubmitLabelText = new Label
            {
                Margin = new Thickness(0, 1, 0, 3),
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)GetResource("minorLabel"),
                Text = Translate("Submit"),
                TextColor = Color.White,
                VerticalTextAlignment = TextAlignment.Center
            };
            SubmitButtonStack.Children.Add(SubmitLabelText);
            headerGrid.Children.Add(SubmitButtonStack);

            CancelStack = new StackLayout
            {
                Margin = new Thickness(5, 4, 8, 4),
                HorizontalOptions = LayoutOptions.End,
                IsVisible = false,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(CancelStack, 2);
            TapGestureRecognizer cancelTap = new TapGestureRecognizer();
            cancelTap.Tapped += CancelButton_Tapped;
            CancelStack.GestureRecognizers.Add(cancelTap);
            CancelMaterialIcon = new Label
            {
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)GetResource("MetarialIconBig"),
                TextColor = Color.White,
                VerticalTextAlignment = TextAlignment.Center
            };
            CancelStack.Children.Add(CancelMaterialIcon);
            Label cancelLabel = new Label
            {
                Margin = new Thickness(0, 1, 0, 3),
                HorizontalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.NoWrap,
                Style = (Style)GetResource("minorLabel"),
                Text = Translate("Cancel"),
                TextColor = Color.White,
                VerticalTextAlignment = TextAlignment.Center
            };
            CancelStack.Children.Add(cancelLabel);
            headerGrid.Children.Add(CancelStack);
            FormGrid.Children.Add(headerGrid);

            // step bar
            StackLayout stepsStack = new StackLayout
            {
                Margin = new Thickness(0, 2, 0, 5),
                Padding = new Thickness(3),
                HorizontalOptions = LayoutOptions.Fill,
                Orientation = StackOrientation.Vertical
            };
            Grid.SetRow(stepsStack, 1);
            Grid.SetColumn(stepsStack, 0);
            StepsBar = new StepProgressBarControl
            {
                StepColor = (Color)GetResource("ixroliaBlue")
            };
            StepsBar.SetValue(StepProgressBarControl.StepCanTouchProperty, false);
            stepsStack.Children.Add(StepsBar);
            StepsName = new Label
            {
                Style = (Style)GetResource("gridHeader"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 0, 0, 3)
            };
            stepsStack.Children.Add(StepsName);
            FormGrid.Children.Add(stepsStack);

            // form area
            pageScrollView = new ScrollView
            {
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 5, 0, 5)
            };
            Grid.SetRow(pageScrollView, 2);
            Grid.SetColumn(pageScrollView, 0);
            formStack = new StackLayout
            {
                Margin = new Thickness(8, 0, 8, 4),
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };
            pageScrollView.Content = formStack;
            FormGrid.Children.Add(pageScrollView);

            // custom button row
            CustomButtonStack = new StackLayout
            {
                IsVisible = false,
                BackgroundColor = (Color)GetResource("ixroliaBlue"),
                Spacing = 0,
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(CustomButtonStack, 3);
            Grid.SetColumn(CustomButtonStack, 0);
            AddIconStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 90
            };
            TapGestureRecognizer addTap = new TapGestureRecognizer();
            addTap.Tapped += AddStudentButton_Tapped;
            AddIconStack.GestureRecognizers.Add(addTap);
            AddMetarialIcon = new Label
            {
                HeightRequest = 32,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                Style = (Style)GetResource("MetarialIconBig"),
                VerticalTextAlignment = TextAlignment.Center
            };
            AddIconStack.Children.Add(AddMetarialIcon);
            AddtMaterialLabel = new Label
            {
                Margin = new Thickness(0, 3, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)GetResource("minorLabel"),
                Text = "Add Student",
                TextColor = Color.White,
                VerticalTextAlignment = TextAlignment.Center
            };
            AddIconStack.Children.Add(AddtMaterialLabel);
            CustomButtonStack.Children.Add(AddIconStack);
            FormGrid.Children.Add(CustomButtonStack);

            // footer navigation
            FooterButtonStack = new StackLayout
            {
                BackgroundColor = Color.FromHex("#E8EAF6"),
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(FooterButtonStack, 4);
            Grid.SetColumn(FooterButtonStack, 0);

            LeftIconStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                IsVisible = false,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 70
            };
            TapGestureRecognizer previousTap = new TapGestureRecognizer();
            previousTap.Tapped += PreviousButton_Tapped;
            LeftIconStack.GestureRecognizers.Add(previousTap);
            LeftMetarialIcon = new Label
            {
                HeightRequest = 32,
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)GetResource("MetarialIconBig"),
                VerticalTextAlignment = TextAlignment.Center
            };
            LeftIconStack.Children.Add(LeftMetarialIcon);
            LeftMaterialLabel = new Label
            {
                Margin = new Thickness(0, 3, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)GetResource("minorLabel"),
                Text = Translate("Previous"),
                VerticalTextAlignment = TextAlignment.Center
            };
            LeftIconStack.Children.Add(LeftMaterialLabel);
            FooterButtonStack.Children.Add(LeftIconStack);

            SaveFinishLaterStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false,
                Margin = new Thickness(0, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center
            };
            TapGestureRecognizer saveFinishLaterTap = new TapGestureRecognizer();
            saveFinishLaterTap.Tapped += SaveFinishLaterButton_Tapped;
            SaveFinishLaterStack.GestureRecognizers.Add(saveFinishLaterTap);
            SaveFinishLaterMetarialIcon = new Label
            {
                HeightRequest = 34,
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)GetResource("MetarialIconBig"),
                TextColor = Color.Black,
                VerticalTextAlignment = TextAlignment.Center
            };
            SaveFinishLaterStack.Children.Add(SaveFinishLaterMetarialIcon);
            SaveFinishLaterMetarialLabel = new Label
            {
                Margin = new Thickness(0, 2, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)GetResource("minorLabel"),
                Text = Translate("SaveAndFinishLater"),
                VerticalTextAlignment = TextAlignment.Center
            };
            SaveFinishLaterStack.Children.Add(SaveFinishLaterMetarialLabel);
            FooterButtonStack.Children.Add(SaveFinishLaterStack);

            RightIconStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                Spacing = 0,
                IsVisible = false,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 70
            };
            TapGestureRecognizer nextTap = new TapGestureRecognizer();
            nextTap.Tapped += NextButton_Tapped;
            RightIconStack.GestureRecognizers.Add(nextTap);
            RightMetarialIcon = new Label
            {
                HeightRequest = 32,
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)GetResource("MetarialIconBig"),
                VerticalTextAlignment = TextAlignment.Center
            };
            RightIconStack.Children.Add(RightMetarialIcon);
            RightMaterialLabel = new Label
            {
                Margin = new Thickness(0, 3, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)GetResource("minorLabel"),
                Text = Translate("Next"),
                VerticalTextAlignment = TextAlignment.Center
            };
            RightIconStack.Children.Add(RightMaterialLabel);
            FooterButtonStack.Children.Add(RightIconStack);
            FormGrid.Children.Add(FooterButtonStack);

            this.Content = FormGrid;
        }

        /// <summary>
        /// reads a resource of the application by its key
        /// </summary>
        private static object GetResource(string key)
        {
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// returns the localized text of the given key
        /// </summary>
        private static string Translate(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
        #endregion
    }
}
