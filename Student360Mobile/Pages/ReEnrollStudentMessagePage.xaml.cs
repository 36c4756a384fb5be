/*
 * Shows the given years as a column of check boxes, lets the user pick one, and passes that choice
 * on to the next page. Each time the page appears, the grid is rebuilt and every year's Default
 * flag is reset. The check box handlers keep Default in step with the boxes and untick the other
 * boxes. Next hands the same list, with the chosen year flagged, to the details page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Student360Mobile.Models;

namespace Student360Mobile.Pages
{
    public partial class ReEnrollStudentMessagePage : ContentPage
    {
        /// <summary>
        /// The caller's list; each Year's Default flag is changed in place to record the selection,
        /// and the next page receives this same list.
        /// </summary>
        List<Year> yearList;

        public ReEnrollStudentMessagePage(List<Year> YearList)
        {
            InitializeComponent();
            NextMetarialIcon.Text = "\uE5C8";
            CancelMetarialIcon.Text = "\uE5C4";

            this.yearList = YearList;
            FormTitleLabel.Text = Resx.AppResources.ReEnrollStudent;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Utilities.DebugTrace("ReEnrollStudentMessagePage_OnAppearing");
            BindGrid();
        }

        void BindGrid()
        {
            Utilities.DebugTrace("ReEnrollStudentMessagePage_BindGrid");

            // Clearing first means the grid added at the end is always OptionStack's first child,
            // which the check box handler looks up by index.
            OptionStack.Children.Clear();

            int rowIndex = 0;

            Grid grid = new Grid
            {
                HorizontalOptions = LayoutOptions.Center,
                ColumnSpacing = 2,
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = 80},
                    new ColumnDefinition {Width = GridLength.Star}
                   }
            };

            foreach (Year item in yearList)
            {
                // Resetting here means each return to the page starts with nothing selected.
                item.Default = false;
                CheckBox checkBox = new CheckBox()
                {
                    HorizontalOptions = LayoutOptions.End,
                    IsChecked = item.Default,
                    HeightRequest = 25,
                    ClassId = item.Id.ToString(),
                    VerticalOptions = LayoutOptions.Start
                };

                // Ticking a box unticks every other box in the grid; each of those raises its own
                // CheckedChanged with false, clearing its year's Default, so at most one year
                // stays flagged.
                checkBox.CheckedChanged += (sender, e) => {

                    //Binding value
                    item.Default = e.Value;

                    // Case default value selected
                    if (e.Value)
                    {
                        foreach (View view in ((Grid)OptionStack.Children[0]).Children)
                        {
                            if (view.GetType() == typeof(CheckBox))
                            {
                                // ClassId holds the year's Id, which is how a box is matched to
                                // its year.
                                if (view.ClassId != item.Id.ToString())
                                {
                                    CheckBox cb = (CheckBox)view;
                                    cb.IsChecked = false;
                                }
                            }
                        }
                    }
                };

                grid.Children.Add(checkBox, 0, rowIndex);

                Label label = new Label
                {
                    Text = item.Description,
                    VerticalOptions = LayoutOptions.Start,
                    Style = (Style)Application.Current.Resources["sectionHeaderLabel"]
                };

                grid.Children.Add(label, 1, rowIndex);

                // One auto-height row per year: row i holds the box in column 0 and the
                // description in column 1.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                rowIndex++;
            }

            OptionStack.Children.Add(grid);
        }

        private void CancelButton_Tapped(object sender, EventArgs e)
        {
            Utilities.DebugTrace("ReEnrollStudentMessagePage_CancelButton_Tapped");
            Navigation.PopModalAsync();
        }

        private async void NextButton_Tapped(object sender, EventArgs e)
        {
            Utilities.DebugTrace("ReEnrollStudentMessagePage_NextButton_Tapped");
            // Moves on only when some year is flagged; with an empty list or no box ticked, the
            // alert is shown instead.
            if (yearList.Where(o => o.Default).Any())
            {
                Navigation.PushModalAsync(new ReEnrollStudentDetailsPage(yearList));
            }
            else
            {
                await DisplayAlert("Error", "Select Year", "OK");
            }
        }
    }
}
