/*
 * Builds the row shown for each race entry: a horizontal stack with a checkbox bound to
 * RaceValueNew and a label bound to RaceName. Whether the row is enabled and visible comes from
 * converters applied to the item's Id, looked up by key through FindStaticResource.
 */
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public partial class OnlineRegStudentInfoUpdate : ContentPage
    {
        private object LoadRaceDataTemplate()
        {
            var checkBox = new CheckBox
            {
                Margin = new Thickness(0d)
            };
            checkBox.SetBinding(CheckBox.IsCheckedProperty, "RaceValueNew");
            // The item's Id passes through the "EnableMe" converter with parameter "Student|R1"; a
            // missing key yields a null converter.
            checkBox.SetBinding(VisualElement.IsEnabledProperty, new Binding("Id", converter: (IValueConverter)FindStaticResource("EnableMe"), converterParameter: "Student|R1"));
            // Every checkbox this template creates gets the same handler.
            checkBox.CheckedChanged += CheckBox_CheckedChanged;

            var label = new Label
            {
                Margin = new Thickness(0d),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Style = (Style)FindStaticResource("minorLabel")
            };
            label.SetBinding(Label.TextProperty, "RaceName");

            var obj = new StackLayout
            {
                HeightRequest = 22d,
                Padding = new Thickness(20d, 12d, 15d, 0d),
                Spacing = 0d,
                Margin = new Thickness(0d),
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    checkBox,
                    label
                }
            };
            // The "HideShow" converter, with the same Id and parameter, decides whether the whole
            // row is visible.
            obj.SetBinding(VisualElement.IsVisibleProperty, new Binding("Id", converter: (IValueConverter)FindStaticResource("HideShow"), converterParameter: "Student|R1"));
            return obj;
        }

        /// <summary>
        /// Checks the page's resources first, so they take precedence over application resources;
        /// returns null when neither has the key.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
