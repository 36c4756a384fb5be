/*
 * Shows a list of years loaded by the view model each time the page appears. Picking an enabled
 * year stores it in Globals.SelectedYear, sends the configured message, and closes the page.
 */
using System;
using Student360Mobile.Models;
using Student360Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SelectYearPage : ContentPage
	{
		bool _isModal = false;
		private string _messageToEmit = "";

		/// <summary>
		/// isModal must match how the page was opened, because it decides which pop call closes it.
		/// </summary>
		public SelectYearPage(bool isModal = false, string MessageToEmit = "NEWYEAR")
		{
			InitializeComponent();
			_isModal = isModal;
			_messageToEmit = MessageToEmit;
		}

		protected async override void OnAppearing()
		{
			await vm.GetYears();
		}

		private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			(sender as ListView).SelectedItem = null;

			Year y = e.SelectedItem as Year;

			// Clearing the selection above fires this handler again with a null item, which this
			// check skips, along with disabled years.
			if (y != null && !y.Disabled)
			{
				Globals.SelectedYear = y;

				MessagingCenter.Send<SelectYearPage>(this, _messageToEmit);

				if (_isModal)
				{
					Navigation.PopModalAsync();
				}
				else
				{
					Navigation.PopAsync();
				}
			}
		}
	}
}
