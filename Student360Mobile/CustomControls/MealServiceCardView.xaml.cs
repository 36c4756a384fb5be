/*
 * Shows a student card's meal service by binding the XAML to a view model built from the card and
 * one service.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Student360Mobile.Models;
using Student360Mobile.ViewModels;

namespace Student360Mobile.CustomControls
{
	public partial class MealServiceCardView : ContentView
	{
		CardMealServiceViewModel vm;

		public MealServiceCardView(List<CardMealService> services, StudentSummaryCard card)
		{
			InitializeComponent();

			// Only the first service is used; a null or empty list hands the view model null
			// instead.
			vm = new CardMealServiceViewModel(services?.FirstOrDefault(), card);
			BindingContext = vm;
		}
	}
}
