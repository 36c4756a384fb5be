/*
 * A modal page lets the user pick items from the list supplied in Globals.MultiSelectComboData,
 * and returns the result through that same global. The constructor captures the options object.
 * OnAppearing rebuilds a grid of checkboxes and labels and sets which controls show. Each checkbox
 * writes straight into its item's Default flag, and OK joins the checked descriptions, stores the
 * options back, sends MULTICOMBOCOMPLETE and closes. In button mode the checkboxes and OK are
 * hidden, and tapping a label returns that one description with MULTICOMBOBUTTONMODECOMPLETE.
 */
using Student360Mobile.Models;
using System;
using System.Linq;
using Xamarin.Forms;

namespace Student360Mobile.CustomControls
{
    public partial class CommonMultiSelectCombo : ContentPage
    {

        /// <summary>
        /// Read once in the constructor, so the global must be set before the page is created;
        /// assigning a new object to the global later does not reach this page.
        /// </summary>
        MultiSelectComboOptions _pageData;
        
        public CommonMultiSelectCombo()
        {
            InitializeComponent();

            _pageData = Globals.MultiSelectComboData;

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, clearing and rebuilding the grid, so checkbox states
            // always start from the items' current Default values.
            bindData();

            clearAll.IsVisible = !_pageData.HideClearAll;

            selectAll.IsVisible = !_pageData.HideSelectAll;

            CancelButton.IsVisible = !string.IsNullOrEmpty(_pageData.CancelButtonText);

            PageText.IsVisible = !string.IsNullOrEmpty(_pageData.pageText);

            if (!string.IsNullOrEmpty(_pageData.OKButtonText))
            {
                OkButton.Text = _pageData.OKButtonText;
            }

            if (!string.IsNullOrEmpty(_pageData.CancelButtonText))
            {
                CancelButton.Text = _pageData.CancelButtonText;
            }

            // In button mode a selection is made by tapping a label, so OK has nothing to gather.
            if (_pageData.ConvertInButtonMode)
            {
                OkButton.IsVisible = false;
            }

        }

        void bindData()
        {
            ItemsStack.Children.Clear();

            // Column 0 is a fixed 80-unit column for the checkboxes; column 1 takes the remaining
            // width for the labels.
            Grid grdLayout = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto},
                    new RowDefinition { Height = GridLength.Auto},
                    new RowDefinition { Height = GridLength.Auto}
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 80 },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowSpacing = 0,
                ColumnSpacing = 0
            };

            // Next free grid row. Row 0 holds the top separator and each item then uses two rows,
            // content and separator, so with 3 items the last separator lands in row 6.
            int grdRow = 0;

            if (!string.IsNullOrEmpty(_pageData.HeaderText))
            {
                headerLabel.Text = _pageData.HeaderText;
            }

            if (!string.IsNullOrEmpty(_pageData.pageText))
            {
                PageText.Text = _pageData.pageText;
            }

            BoxView lnSeparator = new BoxView
            {
                Style = (Style)Application.Current.Resources["separator"],
                Margin = new Thickness(0, 0, 0, 0)
            };
            grdLayout.Children.Add(lnSeparator, 0, grdRow);
            Grid.SetColumnSpan(lnSeparator, 2);
            grdLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grdRow++;


            foreach (var item in _pageData.items)
            {

                // Create Check Box
                CheckBox checkbox = new CheckBox
                {
                    HeightRequest = 25,                    
                    HorizontalOptions = LayoutOptions.End,
                    IsChecked = item.Default,
                    VerticalOptions = LayoutOptions.Start
                };
                // The lambda captures this iteration's item, so any change to the box, including
                // select all and clear all, updates that item's Default, which OK later reads.
                checkbox.CheckedChanged += (sender, e) =>
                {
                    item.Default = e.Value;
                };

                // Hidden checkboxes stay in the grid, so select all and clear all still reach
                // them.
                if (_pageData.ConvertInButtonMode)
                {
                    checkbox.IsVisible = false;
                }

                grdLayout.Children.Add(checkbox, 0, grdRow);

                Label labelAtDefinedGridPosition = new Label
                {
                    Text = item.CodeDescription,
                    Style = (Style)Application.Current.Resources["sectionHeaderLabel"],
                    VerticalOptions = LayoutOptions.Start
                };

                if (_pageData.ConvertInButtonMode)
                {
                    var tapGestureRecognizer = new TapGestureRecognizer();
                    tapGestureRecognizer.Tapped += async (s, e) =>
                    {
                        // Button mode returns only the tapped item's description, without
                        // BlankFieldText.
                        _pageData.SelectedItemString = item.CodeDescription;
                        Globals.MultiSelectComboData = _pageData;
                        // Here the message is sent after the modal is popped, while OK sends it
                        // before popping.
                        await Navigation.PopModalAsync();

                        // Fire Completed message to any subscribers
                        MessagingCenter.Send(this, Globals.EventList.MULTICOMBOBUTTONMODECOMPLETE.ToString());
                    };
                    labelAtDefinedGridPosition.GestureRecognizers.Add(tapGestureRecognizer);
                }

                grdLayout.Children.Add(labelAtDefinedGridPosition, 1, grdRow);

                grdLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grdRow++;

                // Separator
                lnSeparator = new BoxView
                {
                    Style = (Style)Application.Current.Resources["separator"],
                    Margin = new Thickness(0, 3, 0, 3)
                };
                grdLayout.Children.Add(lnSeparator, 0, grdRow);
                Grid.SetColumnSpan(lnSeparator, 2);
                grdLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grdRow++;
                
            }

            ItemsStack.Children.Add(grdLayout);
        }

        /// <summary>
        /// Cancel sends no message; checkbox changes already written to the items' Default flags
        /// are not rolled back.
        /// </summary>
        void CancelButton_Clicked(object sender, EventArgs e)
        {
            // Clear multi select combo data object
            Globals.MultiSelectComboData = null;
            Globals.SkipStudentMasterDetailPageLoad = true;
            Navigation.PopModalAsync();
        }

        async void OkButton_Clicked(object sender, EventArgs e)
        {
            // Begin compiling string for return
            _pageData.SelectedItemString = "";

            // With "Math" then "Art" checked, the string becomes "Math" and then "Math, Art"; the
            // comma is only added once the string is non-empty.
            foreach (var item in _pageData.items.Where(o => o.Default == true))
            {
                _pageData.SelectedItemString += (_pageData.SelectedItemString == string.Empty ? "" : ", ") + item.CodeDescription;
            }

            // Set null string to blank text
            if (_pageData.SelectedItemString == "") { _pageData.SelectedItemString = _pageData.BlankFieldText; }

            // Update Global Object
            Globals.MultiSelectComboData = _pageData;

            // Fire Completed message to any subscribers
            MessagingCenter.Send(this, Globals.EventList.MULTICOMBOCOMPLETE.ToString());

            await Navigation.PopModalAsync();

        }
        
        void selectAll_Tapped (object sender, EventArgs e)
        {
           // Relies on bindData having put the grid as the first child of ItemsStack. Labels and
           // separators are skipped by the exact type check, and setting IsChecked raises
           // CheckedChanged, which updates each item's Default.
           var parentStack = (Grid)ItemsStack.Children[0];
            
            foreach (var item in parentStack.Children)
            {
                if (item.GetType() == typeof(CheckBox))
                {
                    ((CheckBox)item).IsChecked = true;
                }
            }

        } 
        
        void clearAll_Tapped (object sender, EventArgs e)
        {
            // Same walk as select all, so every item's Default ends up false through the checkbox
            // handlers.
            var parentStack = (Grid)ItemsStack.Children[0];

            foreach (var item in parentStack.Children)
            {
                if (item.GetType() == typeof(CheckBox))
                {
                    ((CheckBox)item).IsChecked = false;
                }
            }

        }
    }
}
