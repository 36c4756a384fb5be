/*
 * Shows a legend of attendance codes beside their descriptions in a two-column grid, built from
 * the sorted dictionary passed to the constructor. The constructor records the selected student's
 * id. Each time the page appears, it pops itself if the staff-home flag is set or a different
 * student is now selected. Otherwise it adds a separator and a code/description row per entry,
 * then a closing separator.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttendanceCodeLegendPage : ContentPage
    {
        private readonly SortedDictionary<string, string> _codeList;
        private int _oldStuId;
        public AttendanceCodeLegendPage(SortedDictionary<string, string> codeList)
        {
            InitializeComponent();
            // Kept so OnAppearing can tell whether the selected student changed while this page
            // was covered.
            _oldStuId = Globals.SelectedStudent.Id;
            _codeList = codeList;
            Utilities.DebugTrace($"_codeList has {_codeList.Count} items.");
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (Globals.StaffHomePressed)
            {
                await Navigation.PopAsync(false);
                return;
            }

            if (Globals.SelectedStudent.Id != _oldStuId)
            {
                await Navigation.PopAsync(false);
                return;
            }

            // The loop never touches row 0. With two entries, rows 1–4 are filled and the closing
            // separator lands in row 5.
            int row = 0;
            foreach (var item in _codeList)
            {
                row++;
                LegendGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                var sep = new BoxView{ Style = (Style)Application.Current.Resources["separator"], Margin = new Thickness(0) };
                LegendGrid.Children.Add(sep, 0, row);
                // Makes the separator stretch across both the code and description columns.
                Grid.SetColumnSpan(sep, 2);
                row++;
                LegendGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                LegendGrid.Children.Add(new Label { Text = item.Key, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), Margin = new Thickness(5), VerticalOptions = LayoutOptions.Center }, 0, row);
                LegendGrid.Children.Add(new Label { Text = item.Value, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), Margin = new Thickness(5), VerticalOptions = LayoutOptions.Center }, 1, row); 
            }

            row++;
            var sep1 = new BoxView { Style = (Style)Application.Current.Resources["separator"], Margin = new Thickness(0) };
            LegendGrid.Children.Add(sep1, 0, row);
            Grid.SetColumnSpan(sep1, 2);
        }
    }
}
