/*
 * Builds a two-column grid of student alerts each time the page appears, with an icon in the
 * auto-width left column and text in the star-width right column. The constructor sets up the
 * columns and the header. OnAppearing clears the grid and rebuilds it in order: an optional IEP
 * row, then for each alert a separator followed by a row whose layout depends on the alert's type
 * string, and finally one closing separator. Every row helper shares _rowNumber, placing its views
 * at that row and then incrementing it, so rows must be added strictly in sequence.
 */
using Plugin.Settings.Abstractions;
using Student360Mobile.Models;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StudentAlertsPage : ContentPage
    {
        /// <summary>
        /// Index of the next grid row to fill; reset to zero on each appearance.
        /// </summary>
        private int _rowNumber;
        private readonly List<StudentAlert> _alerts;

        /// <summary>
        /// AlertType is compared exactly against these strings; any other value, including null,
        /// falls to the default programs-and-services layout.
        /// </summary>
        const string MedicalAlert = "Medical Alert";
        const string ReleaseAlert = "Release Alert";
        const string FamilyAlert = "Family Alert";
        const string HoldAlert = "Hold Alert";
        const int ImageHeight = 30;
        const int ImageMargin = 10;

        public StudentAlertsPage(List<StudentAlert> alerts)
        {
            InitializeComponent();

            _alerts = alerts;

            // Column 0 sizes itself to the widest icon, and column 1 takes the remaining width for
            // text.
            AlertsDetails.ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition
                {
                    Width = new GridLength(0, GridUnitType.Auto)
                },
                new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                }
            };

            AlertsDetails.RowDefinitions = new RowDefinitionCollection();

            HeaderLabel.Text = $"{Resx.AppResources.AlertsFor} {Globals.SelectedStudent.FirstName}";
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Children, row definitions and the counter are reset together, so showing the page
            // again rebuilds the grid instead of appending a second copy after the old rows.
            AlertsDetails.Children.Clear();
            AlertsDetails.RowDefinitions.Clear();
            _rowNumber = 0;

            // The IEP row, when present, sits above the first separator. For example, an IEP
            // student with two alerts gets six rows: IEP, separator, alert, separator, alert,
            // separator.
            ShowIEPStatus();

            foreach (var alert in _alerts)
            {
                AddSeparator();

                switch (alert.AlertType)
                {
                    case MedicalAlert:
                        AddMedicalAlert(alert);
                        break;

                    case ReleaseAlert:
                        AddReleaseAlert(alert);
                        break;

                    case FamilyAlert:
                        AddFamilyAlert(alert);
                        break;

                    case HoldAlert:
                        AddHoldAlert(alert);
                        break;

                    default:
                        AddProgramsAndServicesAlert(alert);
                        break;
                }
            }

            // With an empty alert list, the grid holds only the IEP row, if any, and this one
            // separator.
            AddSeparator();
        }

        private void AddSeparator()
        {
            AlertsDetails.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Auto)
            });

            var box = new BoxView
            {
                Style = (Style)Application.Current.Resources["separator"]
            };

            // Places the box at column 0 of the current row; the column span then stretches it
            // across both columns.
            AlertsDetails.Children.Add(box, 0, _rowNumber);
            Grid.SetColumnSpan(box, 2);
            _rowNumber++;
        }

        private void ShowIEPStatus()
        {
            if (Globals.SelectedStudent.IEPStatus)
            {
                var image = new Image
                {
                    HeightRequest = ImageHeight,
                    Aspect = Aspect.AspectFit,
                    Margin = ImageMargin
                };

                image.Source = Xamarin.Forms.ImageSource.FromFile("iep.png");

                var description = Resx.AppResources.HasIEP;

                AddRow(image, description);
            }
        }

        private void AddMedicalAlert(StudentAlert alert)
        {
            // The V10 flag chooses between two image files for the medical icon.
            var image = new Image
            {
                HeightRequest = ImageHeight,
                Aspect = Aspect.AspectFit,
                Margin = ImageMargin,
                Source = Xamarin.Forms.ImageSource.FromFile(Globals.DistrictLogin.V10 ? "alerthealthv10.png" : "alertmedical.gif")
            };

            AddRow(image, alert.Description);
        }

        private void AddReleaseAlert(StudentAlert alert)
        {
            var image = new Image
            {
                HeightRequest = ImageHeight,
                Aspect = Aspect.AspectFit,
                Margin = ImageMargin,
                Source = Xamarin.Forms.ImageSource.FromFile("alertrelease.gif")
            };

            AddRow(image, alert.Description);
        }

        private void AddFamilyAlert(StudentAlert alert)
        {
            var image = new Image
            {
                HeightRequest = ImageHeight,
                Aspect = Aspect.AspectFit,
                Margin = ImageMargin,
                Source = Xamarin.Forms.ImageSource.FromFile("alertfamilyv10.png")
            };

            AddRow(image, alert.Description);
        }

        private void AddHoldAlert(StudentAlert alert)
        {
            var image = new Image
            {
                HeightRequest = ImageHeight,
                Aspect = Aspect.AspectFit,
                Margin = ImageMargin,
                Source = Xamarin.Forms.ImageSource.FromFile("alertonholdv10.png")
            };

            AddRow(image, alert.Description);
        }

        private void AddProgramsAndServicesAlert(StudentAlert alert)
        {
            // Width is also fixed here, so the icon decoded from the alert data fits a 30 by 30
            // box.
            var image = new Image
            {
                HeightRequest = ImageHeight,
                Aspect = Aspect.AspectFit,
                WidthRequest = ImageHeight,
                Margin = ImageMargin
            };

            // A blank icon leaves the image without a source; the row then shows only text, though
            // the empty image still occupies column 0.
            if (!string.IsNullOrWhiteSpace(alert.AlertIcon))
            {
                // FromBase64String throws FormatException if the text is not valid base64.
                var imageBytes = Convert.FromBase64String(alert.AlertIcon);
                // The factory opens a new stream over the same decoded bytes each time the image
                // source is read.
                image.Source = Xamarin.Forms.ImageSource.FromStream(() => new System.IO.MemoryStream(imageBytes));
            }

            // Dates use the custom format MM/dd/yy: a two-digit month, a two-digit day and a
            // two-digit year.
            var description = $"{alert.Program} - {alert.Service} \n" +
                $"{Resx.AppResources.Start} {alert.StartDate:MM/dd/yy}";

            // A default DateTime (DateTime.MinValue) means no end date, so the End line is
            // omitted.
            if (alert.EndDate != new DateTime())
            {
                description += $"\n{Resx.AppResources.End} {alert.EndDate:MM/dd/yy}";
            }

            AddRow(image, description);
        }

        /// <summary>
        /// Adds one auto-height row, puts the image in column 0 and a label in column 1, then
        /// advances the shared counter.
        /// </summary>
        private void AddRow(Image image, string description)
        {
            AlertsDetails.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Auto)
            });

            AlertsDetails.Children.Add(image, 0, _rowNumber);

            // Vertical centering keeps short text level with the icon beside it.
            var text = new Label
            {
                Text = description,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                VerticalOptions = LayoutOptions.Center
            };

            AlertsDetails.Children.Add(text, 1, _rowNumber);
            _rowNumber++;
        }
    }
}
