/*
 * Builds the household address page by running the XAML-generated InitializeComponent, which
 * creates the named controls that the other parts of this partial class read and write.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Student360Mobile.CustomControls;
using Xamarin.Essentials;
using Student360Mobile.Helpers;
using Xamarin.Forms.Internals;
using Acr.UserDialogs;
using System.ComponentModel.Design;
using Student360Mobile.Models;
using System.Net.Http;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnlineRegHouseholdAddressUpdate : ContentPage
    {
        public OnlineRegHouseholdAddressUpdate()
        {
            InitializeComponent();
        }
    }
}
