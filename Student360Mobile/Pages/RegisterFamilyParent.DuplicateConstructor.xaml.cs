/*
 * Parameterless constructor of RegisterFamilyParent that only builds the page's XAML-defined
 * controls through InitializeComponent, with no data loading or view model setup.
 */
using Plugin.Media.Abstractions;
using Student360Mobile.CustomControls;
using Student360Mobile.Models;
using Student360Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RegisterFamilyParent : ContentPage
	{
        #region Initialization

		public RegisterFamilyParent ()
		{
			InitializeComponent ();
		}

        #endregion
    }
}
