/*
 * Builds, in code, the row template used for each race option on the add-student page. Each row is
 * a horizontal layout holding a check box bound to RaceValueNew and a label bound to RaceName.
 * Whether the row shows and whether the box can be ticked both come from resource converters
 * applied to the item's Id. Ticking a box goes to CheckBox_CheckedChanged on the main page, which
 * marks the form dirty and runs the race count check.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Student360Mobile.CustomControls;
using Student360Mobile.Models;
using Student360Mobile.ViewModels;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnlineRegStudentAddV10 : ContentPage
    {
        /// <summary>
        /// Looks in the page's own resources first, so a page resource with the same key wins over
        /// the application-wide one.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }

        private DataTemplate CreateRaceItemTemplate()
        {
            // The factory runs once per item, so each row gets its own layout, check box, label
            // and event subscription.
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    HeightRequest = 22,
                    Padding = new Thickness(20, 12, 15, 0),
                    Spacing = 0,
                    Margin = new Thickness(0),
                    Orientation = StackOrientation.Horizontal
                };
                // The "HideShow" converter turns the row's Id into visibility, with "Student|R1"
                // passed as the parameter; the enabled binding below uses the same parameter with
                // "EnableMe".
                layout.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("Id", converter: (IValueConverter)GetStaticResource("HideShow"), converterParameter: "Student|R1"));

                var checkBox = new CheckBox
                {
                    Margin = new Thickness(0)
                };
                checkBox.SetBinding(CheckBox.IsCheckedProperty, "RaceValueNew");
                checkBox.SetBinding(VisualElement.IsEnabledProperty,
                    new Binding("Id", converter: (IValueConverter)GetStaticResource("EnableMe"), converterParameter: "Student|R1"));
                // The handler lives on the main page file and does nothing until InitialLoad is
                // false, so ticks made by binding during loading are not counted as edits.
                checkBox.CheckedChanged += CheckBox_CheckedChanged;
                layout.Children.Add(checkBox);

                var label = new Label
                {
                    Margin = new Thickness(0),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                label.SetBinding(Label.TextProperty, "RaceName");
                // Style is read through GetStaticResource, so a page-level "minorLabel" overrides
                // the application one.
                label.Style = (Style)GetStaticResource("minorLabel");
                layout.Children.Add(label);

                return layout;
            });
        }
    }
}
