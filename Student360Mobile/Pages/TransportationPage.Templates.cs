/*
 * Builds transportation details as a padded stack of two label/value grids followed by a
 * separator. Each grid's visibility is bound to a property on vm named by the group's first
 * argument. Value labels bind to paths on the inherited binding context, while captions are fixed
 * text.
 */
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public partial class TransportationPage
    {
        object CreateTransportationTemplate()
        {
            var stack = new StackLayout { Padding = new Thickness(5) };
            // The rows array holds pairs of caption text and binding path. Pair n goes into grid
            // row n, with the caption in column 0 and the bound value in column 1.
            void AddGroup(string visiblePath, params string[] rows)
            {
                var grid = new Grid { ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition { Width = GridLength.Star } } };
                grid.SetBinding(VisualElement.IsVisibleProperty, new Binding(visiblePath, source: vm));
                // Stepping by two reads one pair per pass: for i = 4, row 2 gets the caption
                // rows[4] bound to the path rows[5]. An odd-length array throws
                // IndexOutOfRangeException on the last pass.
                for (int i = 0; i < rows.Length; i += 2)
                {
                    grid.Children.Add(new Label { Text = rows[i], Style = (Style)Application.Current.Resources["gridLabel"] }, 0, i / 2);
                    var value = new Label { Style = (Style)Application.Current.Resources["gridValue"] };
                    // No source is given, so the path resolves against the grid's inherited
                    // binding context, unlike the visibility binding that names vm.
                    value.SetBinding(Label.TextProperty, rows[i + 1]);
                    grid.Children.Add(value, 1, i / 2);
                }
                stack.Children.Add(grid);
            }
            // Thirteen pairs, so this grid has thirteen rows; the second group has eight.
            AddGroup("IxroliaTransportation", "Program", "ProgramName", "Address Type", "AddressType", "Days", "Days", "Destination", "Destination",
                "Pick Up", "PickUp", "Pick Up Bus", "PickUpBus", "Pick Up Route", "PickUpRoute", "Pick Up Location", "PickUpLocation",
                "Drop Off", "DropOff", "Drop Off Bus", "DropOffBus", "Drop Off Route", "DropOffRoute", "Drop Off Location", "DropOffLocation", "Accommodations", "Accommodations");
            AddGroup("NotIxroliaTransportation", "Inbound Bus", "InBoundBus", "Inbound Route", "InBoundRoute", "Inbound Stop", "InBoundStopID", "Inbound Time", "InBoundStopTime",
                "Outbound Bus", "OutBoundBus", "Outbound Route", "OutBoundRoute", "Outbound Stop", "OutBoundStopID", "Outbound Time", "OutBoundStopTime");
            stack.Children.Add(new BoxView { Style = (Style)Application.Current.Resources["separator"] });
            return stack;
        }
    }
}
