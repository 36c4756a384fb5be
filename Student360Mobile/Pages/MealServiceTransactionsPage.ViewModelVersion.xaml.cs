/*
 * A parameterless constructor that builds the layout first, then makes a
 * MealServiceTransactionsViewModel the binding context and hands it StudentPicker and
 * OpenBalanceDetailsDialog.
 */
using Plugin.SimpleAudioPlayer;
using Student360Mobile.ViewModels;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
	[SuppressMessage("ReSharper", "AsyncVoidLambda", Justification = "For Button Clicks")]
	[SuppressMessage("ReSharper", "AsyncVoidMethod", Justification = "For Button Clicks")]
	public partial class MealServiceTransactionsPage
	{
		public MealServiceTransactionsPage()
		{
			InitializeComponent();
			BindingContext = new MealServiceTransactionsViewModel(StudentPicker, OpenBalanceDetailsDialog);
		}
	}
}
