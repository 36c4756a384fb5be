/*
 * Builds a page that lists the selected student's course history, with per-term grades under each
 * course and GPA figures below. OnAppearing rebuilds the content only on the first appearance or
 * when the selected student differs from the one last shown, and it sets the transcript switch
 * from the student's grade level. Switch changes, whether made by code or by the user, go through
 * HSTranscriptSwitch_CheckedChanged into MakePage. MakePage clears the layouts, shows a loading
 * indicator and calls bindDataToPage, which fetches both data sets concurrently and builds the
 * grids. The NOTC message subscription exists only while the page is visible.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Student360Mobile.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AcademicHistoryPage : ContentPage
    {
        /// <summary>
        /// Forces the first OnAppearing to build the page even when the selected student's Id
        /// equals the default 0 held in _oldStuId.
        /// </summary>
        private bool _firstTime;
        /// <summary>
        /// Id of the student the content was last built for; it is compared on each appearance so
        /// returning to the page for the same student skips a reload.
        /// </summary>
        private int _oldStuId;

        public AcademicHistoryPage()
        {
            InitializeComponent();
            _firstTime = true;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Subscribed on every appearance and removed in OnDisappearing, so repeated visits
            // keep a single handler showing the NOTC alert.
            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC", (sender) =>
            {
                this.DisplayAlert(AppResources.NOTC, AppResources.NOTCMessage, "OK");
            });
            if (_oldStuId != Globals.SelectedStudent.Id || _firstTime)
            {
                _oldStuId = Globals.SelectedStudent.Id;
                HeaderStack.Children.Clear();
                HeaderStack.Children.Add(Utilities.SmallHeader());
                _firstTime = false;
                string grade = Globals.SelectedStudent.CurrentEnrollment.GradeLevel;
                // Grades 09 through 12 turn the switch on and any other value, such as "08", turns
                // it off. The match is on exact strings, so "9" would not count.
                bool setChecked = grade == "09" || grade == "10" || grade == "11" || grade == "12";
                // Assigning a different value raises CheckedChanged, whose handler calls MakePage;
                // an unchanged value raises nothing, so MakePage is called directly instead,
                // avoiding a double build. Example: switch off and grade "11" gives switchChanges
                // true and the handler rebuilds; switch off and grade "07" gives false and the
                // direct call rebuilds.
                bool switchChanges = HSTranscriptSwitch.IsChecked != setChecked;
                HSTranscriptSwitch.IsChecked = setChecked;
                if (!switchChanges)
                    await MakePage();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
        }

        private async Task MakePage()
        {
            // Clearing happens before the fetch, so a failed load leaves empty layouts rather than
            // the previous student's rows.
            HistoryStack.Children.Clear();
            GPAStack.Children.Clear();
            UserDialogs.Instance.ShowLoading();
            try
            {
                await bindDataToPage();
            }
            finally
            {
                // Runs even when bindDataToPage throws, so the loading overlay does not stay on
                // screen.
                UserDialogs.Instance.HideLoading();
            }
        }

        private async Task bindDataToPage()
        {
            // Both requests are started before either is awaited so they run at the same time; the
            // history request passes the current switch state.
            var AcademicHistoryTask = Globals.SisService.GetAcademicHistory(HSTranscriptSwitch.IsChecked);
            var AcademicHistorySummaryTask = Globals.SisService.GetStudentAcademicHistorySummary();
            await Task.WhenAll(AcademicHistoryTask, AcademicHistorySummaryTask);
            // WhenAll has already completed both tasks, so these awaits only unwrap the results or
            // rethrow a failure.
            var AcademicHistory = await AcademicHistoryTask;
            var ahs = await AcademicHistorySummaryTask;
            AcademicHistory.Sort();
            int row = 1;
            
            foreach (var item in AcademicHistory)
            {
                Utilities.DebugTrace("Course: " + item.Course);
                StackLayout stack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Start
                };
                Grid headerGrid = new Grid
                {

                    RowDefinitions =
                        {
                           new RowDefinition { Height = GridLength.Auto },

                        },
                    ColumnDefinitions =
                        {
                            new ColumnDefinition {  Width = new GridLength(80) },         // academic year
                            new ColumnDefinition {  Width = GridLength.Star },            // course name
                            new ColumnDefinition {  Width = new GridLength(70) },         // credits
                        }
                };
                headerGrid.Children.Add(new Label
                {
                    Text = item.AcademicYear,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                }, 0, 0);
                headerGrid.Children.Add(new Label
                {
                    Text = item.Course,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                }, 1, 0);
                headerGrid.Children.Add(new Label
                {
                    Text = item.EarnedCredit.ToString(),
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                }, 2, 0);
                stack.Children.Add(headerGrid);
                // Term grid, indented 30 units: row 0 holds the Term and Grade headers, row 1 a
                // separator, then each term takes two rows, its data and a separator below it.
                // With two terms the rows run 0 header, 1 separator, 2 and 3 for the first term, 4
                // and 5 for the second.
                Grid grid = new Grid
                {
                    RowDefinitions =
                     {
                        new RowDefinition { Height = GridLength.Auto }

                    },
                    ColumnDefinitions =
                     {
                       new ColumnDefinition { Width = GridLength.Auto },
                       new ColumnDefinition { Width = GridLength.Star },
                     },
                    Margin = new Thickness(30, 0, 0, 0)
                };
                grid.Children.Add(new Label { Text = AppResources.Term, Style = (Style)Application.Current.Resources["smallListViewHeader"] }, 0, 0);
                grid.Children.Add(new Label { Text = AppResources.Grade, Style = (Style)Application.Current.Resources["smallListViewHeader"] }, 1, 0);
                int trow = 1;
                var rowBox = new Xamarin.Forms.BoxView { Style = (Style)Xamarin.Forms.Application.Current.Resources["separator"], Margin = new Thickness(0, 0, 0, 0) };
                grid.Children.Add(rowBox, 0, trow);
                Grid.SetColumnSpan(rowBox, 2);
                trow++;
               
                foreach(var term in item.AHSemester)
                {
                        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                        grid.Children.Add(new Label { Text = term.Description, Style = (Style)Application.Current.Resources["smallListViewData"] }, 0, trow);
                        grid.Children.Add(new Label { Text = term.Grade, Style = (Style)Application.Current.Resources["smallListViewData"] }, 1, trow);
                        trow++;
                        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                        rowBox = new Xamarin.Forms.BoxView { Style = (Style)Xamarin.Forms.Application.Current.Resources["separator"], Margin = new Thickness(0, 0, 0, 0) };
                        grid.Children.Add(rowBox, 0, trow);
                        Grid.SetColumnSpan(rowBox, 2);
                        trow++;
                }
                stack.Children.Add(grid);
                HistoryStack.Children.Add(stack);
                row++;
                // Full-width separator between one course block and the next.
                HistoryStack.Children.Add(new Xamarin.Forms.BoxView { Style = (Style)Xamarin.Forms.Application.Current.Resources["separator"] });
                row++;
            }
            double fontsize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            // A GPA of zero is treated as absent and its label is left out; "F5" shows five
            // decimals, so 3.5 displays as 3.50000.
            if (ahs.UnWeightedGPA > 0M)
                GPAStack.Children.Add(new Label
                {
                    Text = "UnWeighted GPA: " + ahs.UnWeightedGPA.ToString("F5"),
                    FontSize = fontsize,
                    HorizontalTextAlignment = TextAlignment.End,
                    Margin = new Thickness(0, 0, 5, 0)
                });

            if (ahs.WeightedGPA > 0M)
                GPAStack.Children.Add(new Label
                {
                    Text = "Weighted GPA: " + ahs.WeightedGPA.ToString("F5"),
                    FontSize = fontsize,
                    HorizontalTextAlignment = TextAlignment.End,
                    Margin = new Thickness(0, 0, 5, 0)
                });

        }

        /// <summary>
        /// Fires for user toggles and for the value assigned in OnAppearing, reloading the history
        /// with the new switch state.
        /// </summary>
        private async void HSTranscriptSwitch_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {

            await MakePage();
        }
    }
}
