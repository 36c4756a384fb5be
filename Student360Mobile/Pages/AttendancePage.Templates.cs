/*
 * Item templates for the two attendance lists. The date template hands off to the page's
 * LoadAttendanceItemTemplate. The schedule template builds each row in code as a grid of bound
 * labels that ends in a caret image, wrapped in a ViewCell.
 */
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public partial class AttendancePage
    {
        private sealed class DateAttendanceItemTemplate
        {
            internal AttendancePage root;

            internal object LoadDataTemplate() => root.LoadAttendanceItemTemplate();
        }

        private sealed class ScheduleAttendanceItemTemplate
        {
            internal AttendancePage root;

            internal object LoadDataTemplate()
            {
                var grid = new Grid { Margin = new Thickness(5, 0, 5, 0), VerticalOptions = LayoutOptions.Center };
                // Column 0 is 75 wide, columns 1 and 2 split the leftover width equally, and
                // columns 3 to 5 are 20 wide each. The five labels fill columns 0 to 4 in the
                // order of paths, and the caret takes column 5.
                foreach (var width in new[] { new GridLength(75), GridLength.Star, GridLength.Star, new GridLength(20), new GridLength(20), new GridLength(20) })
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = width });

                string[] paths = { "Meets", "Course", "TeacherName", "Absences", "Tardies" };
                for (int i = 0; i < paths.Length; i++)
                {
                    var label = new Label { Style = (Style)root.FindResource("smallListViewData"), LineBreakMode = LineBreakMode.TailTruncation };
                    label.SetBinding(Label.TextProperty, paths[i]);
                    grid.Children.Add(label, i, 0);
                }
                grid.Children.Add(new Image { HeightRequest = 20, Source = "rightcaret.png" }, 5, 0);
                return new ViewCell { View = grid };
            }
        }
    }
}
