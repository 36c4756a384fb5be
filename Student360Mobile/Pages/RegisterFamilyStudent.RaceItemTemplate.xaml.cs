/*
 * Builds in code the item template for the student race list. Each row is a horizontal layout
 * holding a check box bound to RaceValueNew and a label bound to RaceName. Row visibility and
 * check box enablement both bind to the item's Id through the HideShow and EnableMe converters,
 * each given the parameter Student|R1. Ticking a box runs the page's CheckBox_CheckedChanged,
 * which marks the form dirty and calls MinMaxRaceCheck once loading is over. Converters and the
 * label style are looked up by key, first in the page's resources and then in the application's; a
 * missing key gives null, leaving that binding without a converter or the label without that
 * style.
 */
using Student360Mobile.CustomControls;
using Student360Mobile.Models;
using Student360Mobile.Services;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public partial class RegisterFamilyStudent : ContentPage
    {
        private DataTemplate CreateRaceItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var raceLayout = new StackLayout
                {
                    HeightRequest = 22,
                    Padding = new Thickness(20, 12, 15, 0),
                    Spacing = 0,
                    Margin = new Thickness(0),
                    Orientation = StackOrientation.Horizontal
                };
                raceLayout.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("Id", converter: (IValueConverter)FindStaticResource("HideShow"), converterParameter: "Student|R1"));

                var raceCheckBox = new CheckBox
                {
                    Margin = new Thickness(0)
                };
                raceCheckBox.SetBinding(CheckBox.IsCheckedProperty, "RaceValueNew");
                raceCheckBox.SetBinding(VisualElement.IsEnabledProperty,
                    new Binding("Id", converter: (IValueConverter)FindStaticResource("EnableMe"), converterParameter: "Student|R1"));
                raceCheckBox.CheckedChanged += CheckBox_CheckedChanged;
                raceLayout.Children.Add(raceCheckBox);

                var raceLabel = new Label
                {
                    Margin = new Thickness(0),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Style = (Style)FindStaticResource("minorLabel")
                };
                raceLabel.SetBinding(Label.TextProperty, "RaceName");
                raceLayout.Children.Add(raceLabel);

                return raceLayout;
            });
        }

        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
