/*
 * Shows one behavior record: the constructor loads the layout, sets the localized title, puts the
 * small header in grid cell (0,0) and binds the page to the record.
 */
using Student360Mobile.Services;
using Student360Mobile.Resx;
using Xamarin.Forms;
using Student360Mobile.Models;
using Behavior = Student360Mobile.Models.Behavior;

namespace Student360Mobile.Pages
{
    public partial class BehaviorDetailsPage : ContentPage
    {
        public BehaviorDetailsPage(Behavior discipline)
        {
            InitializeComponent();
            Title = AppResources.BehaviorDetails;

            PageGrid.Children.Add(Utilities.SmallHeader(), 0, 0);

            BindingContext = discipline;
        }
    }
}
