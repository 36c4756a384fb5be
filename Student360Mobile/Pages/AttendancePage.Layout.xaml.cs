/*
 * Builds the attendance page's whole view tree in code. A five-row grid holds the header, two
 * detail labels, and a view picker with a legend button. Below them is a fill row, where the day
 * and schedule views both start hidden. A "show all codes" switch sits in the last row. Picker,
 * button, list and switch events are attached to the page's handlers as the controls are created.
 */
#pragma warning disable RCS1090 // Call 'ConfigureAwait(false)'

using System;
using System.Linq;
using Newtonsoft.Json;
using Student360Mobile.Converters;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;
using Button = Xamarin.Forms.Button;
using Label = Xamarin.Forms.Label;
using ListView = Xamarin.Forms.ListView;
using Picker = Xamarin.Forms.Picker;
using VisualElement = Xamarin.Forms.VisualElement;
using XDevicePlatform = Xamarin.Forms.Device;

namespace Student360Mobile.Pages
{
    /// <summary>
    ///     Code-behind for the attendance page.
    /// </summary>
    public partial class AttendancePage : ContentPage
    {
        Grid PageGrid;
        StackLayout HeaderStack;
        StackLayout AttendanceDetailStack;
        Label AttendanceDetailRow1;
        Label AttendanceDetailRow2;
        Picker ViewPicker;
        Button LegendButton;
        StackLayout DateView;
        ListView DateAttendanceListView;
        StackLayout ScheduleView;
        ListView ScheduleAttendanceListView;
        StackLayout ShowAllCodesStack;

        /// <summary>
        /// Resolves localized text through TranslateExtension with no service provider and returns
        /// the result as a string.
        /// </summary>
        static string Translate(string text)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = text }).ProvideValue(null);
        }

        /// <summary>
        /// The day view and the schedule view share grid row 3; visibility decides which one shows.
        /// </summary>
        void InitializeComponent()
        {
            Resources = new ResourceDictionary
                {
                    { "GetDay", new DateToWeekdayConverter() },
                    { "StringNull", new StringNullOrEmptyBoolConverter() }
                };
            Title = Translate("Attendance");
            On<iOS>().SetUseSafeArea(true);
            SetValue(VisualElement.VisualProperty, VisualMarker.Material);

            var headerStyle = (Style)Application.Current.Resources["smallListViewHeader"];

            PageGrid = new Grid();
            PageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            PageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            PageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            PageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            PageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // header
            HeaderStack = new StackLayout();
            PageGrid.Children.Add(HeaderStack, 0, 0);

            // attendance details
            var detailGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
            detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            AttendanceDetailRow1 = new Label { HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center };
            detailGrid.Children.Add(AttendanceDetailRow1, 1, 0);
            AttendanceDetailRow2 = new Label { HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center };
            detailGrid.Children.Add(AttendanceDetailRow2, 1, 1);

            AttendanceDetailStack = new StackLayout();
            AttendanceDetailStack.Children.Add(detailGrid);
            PageGrid.Children.Add(AttendanceDetailStack, 0, 1);

            // view selection
            var viewGrid = new Grid();
            viewGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            viewGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            viewGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var viewLabel = new Label
            {
                Margin = new Thickness(0, 0, 5, 0),
                Text = Translate("View"),
                VerticalOptions = LayoutOptions.Center
            };
            viewGrid.Children.Add(viewLabel, 0, 0);

            ViewPicker = new Picker { Margin = new Thickness(5, 0, 5, 0) };
            ViewPicker.On<iOS>().SetUpdateMode(UpdateMode.WhenFinished);
            ViewPicker.SelectedIndexChanged += OnViewPickerSelectedIndexChanged;
            viewGrid.Children.Add(ViewPicker, 1, 0);

            LegendButton = new Button { Margin = new Thickness(5, 0, 5, 0) };
            LegendButton.Clicked += OnLegendButtonClicked;
            LegendButton.MinimumWidthRequest = 90;
            LegendButton.Text = Translate("Legend");
            viewGrid.Children.Add(LegendButton, 2, 0);

            var viewStack = new StackLayout { Margin = new Thickness(5) };
            viewStack.Children.Add(viewGrid);
            PageGrid.Children.Add(viewStack, 0, 2);

            // day view
            DateView = new StackLayout { IsVisible = false };

            var dateHeaderGrid = new Grid { Margin = new Thickness(5, 0, 5, 0) };
            dateHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(95) });
            dateHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            dateHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            dateHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            dateHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            dateHeaderGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            dateHeaderGrid.Children.Add(new Label { Style = headerStyle, Text = Translate("Date") }, 0, 0);
            dateHeaderGrid.Children.Add(new Label { Style = headerStyle, Text = Translate("Type") }, 1, 0);
            dateHeaderGrid.Children.Add(new Label { Style = headerStyle, Text = Translate("Duration") }, 2, 0);
            dateHeaderGrid.Children.Add(new Label { HorizontalOptions = LayoutOptions.End, Style = headerStyle, Text = Translate("Codes") }, 3, 0);
            DateView.Children.Add(dateHeaderGrid);

            var dateListStack = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            DateAttendanceListView = new ListView { HasUnevenRows = true };
            DateAttendanceListView.ItemSelected += OnDateAttendanceListViewItemSelected;
            DateAttendanceListView.ItemTemplate = new DataTemplate(new DateAttendanceItemTemplate { root = this }.LoadDataTemplate);
            dateListStack.Children.Add(DateAttendanceListView);
            DateView.Children.Add(dateListStack);
            PageGrid.Children.Add(DateView, 0, 3);

            // schedule view
            ScheduleView = new StackLayout { IsVisible = false };

            var scheduleHeaderGrid = new Grid { Margin = new Thickness(5, 0, 5, 0), HeightRequest = 30 };
            scheduleHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(75) });
            scheduleHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            scheduleHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            scheduleHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            scheduleHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            scheduleHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            scheduleHeaderGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            scheduleHeaderGrid.Children.Add(new Label { Style = headerStyle, Text = Translate("Meets") }, 0, 0);
            scheduleHeaderGrid.Children.Add(new Label { LineBreakMode = LineBreakMode.TailTruncation, Style = headerStyle, Text = Translate("Course") }, 1, 0);
            scheduleHeaderGrid.Children.Add(new Label { LineBreakMode = LineBreakMode.TailTruncation, Style = headerStyle, Text = Translate("Teacher") }, 2, 0);
            scheduleHeaderGrid.Children.Add(new Label { Style = headerStyle, Text = "A" }, 3, 0);
            scheduleHeaderGrid.Children.Add(new Label { Style = headerStyle, Text = "T" }, 4, 0);
            ScheduleView.Children.Add(scheduleHeaderGrid);

            var scheduleListStack = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            ScheduleAttendanceListView = new ListView();
            ScheduleAttendanceListView.ItemSelected += OnScheduleAttendanceListViewItemSelected;
            ScheduleAttendanceListView.ItemTemplate = new DataTemplate(new ScheduleAttendanceItemTemplate { root = this }.LoadDataTemplate);
            scheduleListStack.Children.Add(ScheduleAttendanceListView);
            ScheduleView.Children.Add(scheduleListStack);
            PageGrid.Children.Add(ScheduleView, 0, 3);

            // show all codes
            ShowAllCodesStack = new StackLayout
            {
                Padding = new Thickness(8),
                Orientation = StackOrientation.Horizontal
            };
            ShowAllCodesStack.Children.Add(new Label { Text = "Show all codes" });
            var showAllCodesSwitch = new Switch { IsToggled = false };
            showAllCodesSwitch.Toggled += ShowAllCodesSwitch_Toggled;
            ShowAllCodesStack.Children.Add(showAllCodesSwitch);
            PageGrid.Children.Add(ShowAllCodesStack, 0, 4);

            Content = PageGrid;
        }

#pragma warning restore RCS1090 // Call 'ConfigureAwait(false)'
    }
}
