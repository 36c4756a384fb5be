/*
 * Builds the layout for one student entry: a separator, a name line, then a horizontal row with
 * age, grade and school. Each LoadDataTemplate call creates new controls whose text bindings read
 * Name, Age, Grade and SchoolName from the binding context the layout receives. Styles are fetched
 * by key through FindStyle.
 */
namespace Student360Mobile.Pages {
    using Student360Mobile.CustomControls;
    using Student360Mobile.Converters;
    using Student360Mobile;
    using Student360Mobile.ViewModels;
    using System.Collections.Generic;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class StudentDetailsPage : global::Xamarin.Forms.ContentPage {
        private sealed class StudentItemTemplate {
            /// <summary>
            /// When this is null, FindStyle searches only the application's resources.
            /// </summary>
            internal object[] parentValues;
            internal StudentDetailsPage root;
            public StudentItemTemplate() {
            }
            internal object LoadDataTemplate() {
                var container = new StackLayout();

                var separator = new BoxView();
                separator.Style = FindStyle("separator");
                container.Children.Add(separator);

                var nameLabel = new Label();
                nameLabel.Style = FindStyle("majorLabel");
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                container.Children.Add(nameLabel);

                var detailsRow = new StackLayout();
                detailsRow.Orientation = StackOrientation.Horizontal;

                var ageLabel = new Label();
                ageLabel.Style = FindStyle("minorLabel");
                // The format wraps the bound value, so an Age of 12 shows as "Age 12"; Grade works
                // the same way.
                ageLabel.SetBinding(Label.TextProperty, new Binding("Age", stringFormat: "Age {0}"));
                detailsRow.Children.Add(ageLabel);

                var gradeLabel = new Label();
                gradeLabel.Style = FindStyle("minorLabel");
                gradeLabel.SetBinding(Label.TextProperty, new Binding("Grade", stringFormat: "Grade {0}"));
                detailsRow.Children.Add(gradeLabel);

                var schoolLabel = new Label();
                schoolLabel.Style = FindStyle("minorLabel");
                schoolLabel.SetBinding(Label.TextProperty, new Binding("SchoolName"));
                detailsRow.Children.Add(schoolLabel);

                container.Children.Add(detailsRow);
                return container;
            }

            /// <summary>
            /// The first match in array order wins, so an earlier element's style hides one with
            /// the same key later on or at application level; a found resource that is not a Style
            /// makes the cast throw.
            /// </summary>
            private Style FindStyle(string key) {
                if (parentValues != null) {
                    foreach (var value in parentValues) {
                        if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var resource))
                            return (Style)resource;
                    }
                }
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appResource))
                    return (Style)appResource;
                // Reached when no scope defines the key, so a misspelled style name fails while
                // the template loads.
                throw new KeyNotFoundException("StaticResource not found for key " + key);
            }
        }
    }
}
