/*
 * Shows the lunch menu one month at a time. MakePage fetches the whole menu once behind a loading
 * dialog and starts at the current month. The previous, this-month and next buttons only change
 * _month and _year and redraw from that cached list. DisableButtons limits paging to the months of
 * Globals.SelectedYear's start and end dates. While the page is shown, a "NOTC" message from
 * VelneVoService raises an alert, but only when the page has no TabbedPage ancestor.
 */
using Acr.UserDialogs;
using Student360Mobile.Models;
using Student360Mobile.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    public partial class MealServiceMenuPage : ContentPage
    {
        /// <summary>
        /// The full fetched menu is held here. MakeMenu only filters it, so MakePage must fill it
        /// before any redraw or button click.
        /// </summary>
        List<MealServiceMenu> _menu;
        private int _month;
        private int _year;
        public MealServiceMenuPage()
        {
            InitializeComponent();

            HeaderStack.Children.Add(Utilities.SmallHeader());
        }



        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // The handler walks up the Parent chain. It stops at the first TabbedPage or runs out
            // at the root, and the alert appears only in the second case.
            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC", (sender) =>
            {
                Element p = Parent;
                while (p != null && !(p is TabbedPage))
                    p = p.Parent;
                if (p == null)
                    DisplayAlert(Resx.AppResources.NOTC, Resx.AppResources.NOTCMessage, "OK");
            });
            await MakePage();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // This pairs with the subscription in OnAppearing, so the alert handler runs only
            // while the page is visible.
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
        }

        private async Task MakePage()
        {
            UserDialogs.Instance.ShowLoading();
            _menu = await Globals.SisService.GetMothlyLunchMenu();
            _month = DateTime.Now.Month;
            _year = DateTime.Now.Year;
            MakeMenu();
            UserDialogs.Instance.HideLoading();
        }

        private void MakeMenu()
        {
            var noData = true;

            // Keeps only days in the selected month and year whose first choice has a description.
            // Indexing [0] needs every menu day to hold at least one choice.
            var year = _menu.Where(d => d.Date.Month == _month && d.Date.Year == _year).Where(m=>!string.IsNullOrEmpty(m.MonthlyLunchMenuChoices[0].ChoiceDescription));

            MenuStack.Children.Clear();
            // Days are listed newest first.
            foreach (var l in year.ToList().OrderByDescending(o => o.Date))
            {
                noData = false;
                var dayInfo = new StackLayout();
                // The heading is a two-digit month/day/year, then the first three letters of the
                // English weekday name.
                var dayText = new Label { Text = string.Format("{0:MM/dd/yy} - {1}",  l.Date, l.Date.DayOfWeek.ToString().Substring(0, 3)), FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) };
                dayInfo.Children.Add(dayText);
                // Choices with empty descriptions are skipped, so each bullet line has text.
                foreach (var l2 in l.MonthlyLunchMenuChoices.Where(i=>!string.IsNullOrEmpty(i.ChoiceDescription)))
                {
                    dayInfo.Children.Add(new Label { Text = "\t•\t"+l2.ChoiceDescription, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) });
                }
                MenuStack.Children.Add(dayInfo);

                MenuStack.Children.Add(new BoxView { Style = (Style)Application.Current.Resources["separator"] });
            }
            // If no day passed the filter, a single centred message replaces the list.
            if (noData)
                MenuStack.Children.Add(new Label { Text = "No Monthly Lunch Menu data exists for this month", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalOptions = LayoutOptions.Center });
            DisableButtons();
        }

        private void PreviousMonth_Clicked(object sender, EventArgs e)
        {
            if (PreviousMonth.IsEnabled)
            {
                // Going back from January wraps to December of the previous year.
                if (_month == 1)
                {
                    _month = 12;
                    _year--;
                }
                else
                {
                    _month--;
                }
                MakeMenu();
                DisableButtons();
            }
            
        }

        private void ThisMonth_Clicked(object sender, EventArgs e)
        {
            _month = DateTime.Now.Month;
            _year = DateTime.Now.Year;
            MakeMenu();
            DisableButtons();
        }

        private void NextMonth_Clicked(object sender, EventArgs e)
        {
            if (NextMonth.IsEnabled)
            {
                // Going forward from December wraps to January of the next year.
                if (_month == 12)
                {
                    _month = 1;
                    _year++;
                }
                else
                {
                    _month++;
                }
                MakeMenu();
                DisableButtons();
            }
        }

        /// <summary>
        /// Both buttons are enabled first, then one is disabled only when the shown month exactly
        /// equals the selected year's start month (previous) or end month (next).
        /// </summary>
        private void DisableButtons()
        {
            PreviousMonth.IsEnabled = true;
            NextMonth.IsEnabled = true;
            if (_year == Globals.SelectedYear.StartDate.Year)
                if (_month == Globals.SelectedYear.StartDate.Month)
                    PreviousMonth.IsEnabled = false;
            if (_year == Globals.SelectedYear.EndDate.Year)
                if (_month == Globals.SelectedYear.EndDate.Month)
                    NextMonth.IsEnabled = false;
        }

    }

}
