using Student360Mobile.Converters;
using Student360Mobile.Helpers;
using Student360Mobile.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FRMAStudentSummaryPage : ContentPage
    {
        private ListView StudentStatusList;
        private ColumnDefinition HeaderExpire;
        private Label ExpireHeaderLabel;
        private Label NoApplicationLabel;
        private Label showCurrentStatusLabel;
        private Label HouseholdNotAssociate;
        private ListView StudentAppsList;
        private StackLayout FooterStack;
        private StackLayout AddNewButtonStack;
        private Label AddNewMetarialIcon;
        private Label AddNewLabel;

#if FRMA_OTHER_VERSION // the per-student version of this page (App.FRMAUserComponent, status pages): nothing here calls it; FRMAStudentSummaryPage.xaml.cs holds the copy the menu fits
        public FRMAStudentSummaryPage(Student student)
        {
            var activesummaryresult = App.FRMAUserComponent.GetActiveSummary(student, App.SelectedYear);
            if (activesummaryresult.method == KeyValues.Fail)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await DisplayAlert("Error Message", activesummaryresult.message, "Ok");
                });
                return;
            }
            Summary activesummary = activesummaryresult.content;

            ResultModel getstudentapplistsResult =  App.FRMAUserComponent.GetStudentApplicationList(student, App.SelectedYear);
            if (getstudentapplistsResult.method == KeyValues.Fail)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await DisplayAlert("Error Message", getstudentapplistsResult.message, "Ok");
                });
                return;
            }

            List<ApplicationList> studentapplists = (List<ApplicationList>)getstudentapplistsResult.content;

            InitializeComponent();

            StudentStatusList.ItemsSource = new List<KeyValues>()
            {
                new KeyValues("Application Status", IsActiveAppStatus(activesummary)),
                new KeyValues("Eligibility Status", IsActiveEligStatus(activesummary)),
                new KeyValues("Participation Status", IsActiveActLinkStatus(activesummary))
            };

            StudentAppsList.ItemsSource = BuildAppsStatusForListView(studentapplists);

        }
#endif

        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "color", new FRMASummaryApplicationColorConverter() },
                { "StringNull", new StringNullOrEmptyBoolConverter() },
                { "boldFont", new FRMASummaryApplicationFontBoldConverter() }
            };
            Title = "Free/Reduced Meal Application";
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);
            Visual = VisualMarker.Material;

            var mainStack = new StackLayout();

            // Status list header
            HeaderExpire = new ColumnDefinition { Width = GridLength.Auto };
            var headerGrid = new Grid { Padding = new Thickness(8) };
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(HeaderExpire);
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var studentHeaderLabel = new Label
            {
                Style = (Style)GetStaticResource("majorLabel"),
                Text = "Student",
                TextColor = Color.Gray
            };
            headerGrid.Children.Add(studentHeaderLabel, 0, 0);

            var statusHeaderLabel = new Label
            {
                Style = (Style)GetStaticResource("majorLabel"),
                Text = "Status",
                TextColor = Color.Gray
            };
            headerGrid.Children.Add(statusHeaderLabel, 1, 0);

            ExpireHeaderLabel = new Label
            {
                Style = (Style)GetStaticResource("majorLabel"),
                IsVisible = false,
                Text = "Expire"
            };
            headerGrid.Children.Add(ExpireHeaderLabel, 2, 0);

            var headerSeparator = new BoxView { Style = (Style)GetStaticResource("separator") };
            headerGrid.Children.Add(headerSeparator, 0, 3, 1, 2);

            StudentStatusList = new ListView { Header = headerGrid };
            var statusTemplate = new DataTemplate();
            var statusTemplateLoader = new StudentStatusTemplate
            {
                parentValues = new object[] { statusTemplate, StudentStatusList, mainStack, this },
                root = this
            };
            ((Xamarin.Forms.Internals.IDataTemplate)statusTemplate).LoadTemplate = statusTemplateLoader.LoadDataTemplate;
            StudentStatusList.ItemTemplate = statusTemplate;
            mainStack.Children.Add(StudentStatusList);

            // Applications
            var appsScroll = new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand };
            var appsStack = new StackLayout();

            NoApplicationLabel = new Label
            {
                IsVisible = false,
                Style = (Style)GetStaticResource("gridHeader"),
                Text = "No applications have been submitted for this year.",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };
            appsStack.Children.Add(NoApplicationLabel);

            showCurrentStatusLabel = new Label
            {
                IsVisible = false,
                Style = (Style)GetStaticResource("gridHeader"),
                Text = "Current Status will not update until submission has been accepted.",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.Red
            };
            appsStack.Children.Add(showCurrentStatusLabel);

            HouseholdNotAssociate = new Label
            {
                IsVisible = false,
                Style = (Style)GetStaticResource("gridHeader"),
                Text = "Because you are not associated with all the students in this household in the selected Academic Year, this page is not available.",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                TextType = TextType.Html
            };
            appsStack.Children.Add(HouseholdNotAssociate);

            StudentAppsList = new ListView
            {
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            StudentAppsList.ItemSelected += StudentAppsList_ItemSelected;
            StudentAppsList.Header = new BoxView { Style = (Style)GetStaticResource("separator") };
            var appsTemplate = new DataTemplate();
            var appsTemplateLoader = new StudentAppsTemplate
            {
                parentValues = new object[] { appsTemplate, StudentAppsList, appsStack, appsScroll, mainStack, this },
                root = this
            };
            ((Xamarin.Forms.Internals.IDataTemplate)appsTemplate).LoadTemplate = appsTemplateLoader.LoadDataTemplate;
            StudentAppsList.ItemTemplate = appsTemplate;
            appsStack.Children.Add(StudentAppsList);

            appsScroll.Content = appsStack;
            mainStack.Children.Add(appsScroll);

            // Footer
            FooterStack = new StackLayout
            {
                BackgroundColor = (Color)GetStaticResource("ixroliaBlue"),
                HeightRequest = 55,
                MinimumHeightRequest = 58
            };

            AddNewButtonStack = new StackLayout
            {
                IsVisible = false,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(10, 5, 10, 5)
            };
            var startNewTap = new TapGestureRecognizer();
            startNewTap.Tapped += StartNewApplication_Clicked;
            AddNewButtonStack.GestureRecognizers.Add(startNewTap);

            AddNewMetarialIcon = new Label
            {
                HeightRequest = 21,
                Style = (Style)GetStaticResource("menuIcon"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.White,
                Margin = new Thickness(0, 0, 0, 0)
            };
            AddNewButtonStack.Children.Add(AddNewMetarialIcon);

            AddNewLabel = new Label
            {
                Style = (Style)GetStaticResource("majorLabel"),
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "Start New Application"
            };
            AddNewButtonStack.Children.Add(AddNewLabel);

            FooterStack.Children.Add(AddNewButtonStack);
            mainStack.Children.Add(FooterStack);

            Content = mainStack;
        }

        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;
            return Application.Current.Resources[key];
        }

#if FRMA_OTHER_VERSION
        private string IsActiveAppStatus(Summary currentstatus)
        {
            if (currentstatus == null)
            {
                return ProgramStatus.NotApplied;
            }
            else
            {
                DateTime d;
                if (currentstatus.applicationStatus != null)
                {
                    if (currentstatus.applicationStatus.status != null && currentstatus.expirationDate != null
                        && DateTime.TryParse(currentstatus.expirationDate, out d)
                        && d > DateTime.Now)
                    {
                        return currentstatus.applicationStatus.status;
                    }
                    else
                    {
                        ExpireHeaderLabel.IsVisible = true;
                        return ProgramStatus.MissingMeal;
                    }
                }
                else
                {
                    ExpireHeaderLabel.IsVisible = true;
                    return ProgramStatus.MissingMeal;
                }
            }
        }

        private string IsActiveEligStatus(Summary currentstatus)
        {
            if (currentstatus == null)
                return ProgramStatus.OtherStatus;
            else
            {
                switch (IsActiveAppStatus(currentstatus))
                {
                    case ProgramStatus.Approved:
                    case ProgramStatus.Terminated:
                        if (currentstatus.eligibilityStatus != null && currentstatus.eligibilityStatus.status != null)
                            return currentstatus.eligibilityStatus.status;
                        else
                            return ProgramStatus.NotMatch;
                    default:
                        return ProgramStatus.OtherStatus;
                }
            }
        }

        private string IsActiveActLinkStatus(Summary currentstatus)
        {
            if (currentstatus == null)
                return ProgramStatus.OtherStatus;
            else
            {
                switch (IsActiveAppStatus(currentstatus))
                {
                    case ProgramStatus.Approved:
                    case ProgramStatus.Terminated:
                        switch (IsActiveEligStatus(currentstatus))
                        {
                            case ProgramStatus.Free:
                            case ProgramStatus.Reduced:
                                if (currentstatus.activityLinkStatus != null && currentstatus.activityLinkStatus.status != null)
                                    return currentstatus.activityLinkStatus.status;
                                else
                                    return ProgramStatus.OtherStatus;
                            default:
                                return ProgramStatus.OtherStatus;
                        }
                    default:
                        return ProgramStatus.OtherStatus;
                }
            }
        }

        private List<ApplicationList> BuildAppsStatusForListView(List<ApplicationList> apps)
        {
            List<ApplicationList> appssorted = null;
            if (apps != null && apps.Count > 0)
            {
                appssorted = apps.OrderBy(apl => apl.applicationDate).ToList();

                appssorted = appssorted.Where(apl => apl.applicationStatus != null).ToList();
                NoApplicationLabel.IsVisible = appssorted.Count == 0;
            }
            else
            {
                NoApplicationLabel.IsVisible = true;
            }

            return appssorted;
        }
        private void StudentAppsList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var id = ((ListView)sender).SelectedItem as ApplicationList;

            if (id != null)
            {
                FRMAApplicationStatusPage fRMAApplicationStatusPage = new FRMAApplicationStatusPage(id);
                DataTransmission.WhichApply = id;
                Navigation.PushAsync(fRMAApplicationStatusPage);
            }
            ((ListView)sender).SelectedItem = null;
        }

        private async void StartNewApplication_Clicked(object sender, EventArgs e)
        {
            App.FRMAUserComponent.ErrorMessage = "";
            bool visitedappall = App.FRMAUserComponent.DidTakenAllApps(App.StudentFRMA);
            if (visitedappall)
            {
                bool shouldProceed = await DisplayAlert("Notice", "All students in the household have been added to your free/reduced meal application(s) that are in progress.  If you or your spouse have had a change in employment within the past year or the last month, use the <Start New Application> button to update your family's meal benefit status.", "Yes", "No");
                if (!shouldProceed) //no
                    return;
            }

            await Navigation.PushModalAsync(new NavigationPage(new FRMAAppStatusPage()));
            App.HasModalPage = true;
        }
#endif
    }
}
