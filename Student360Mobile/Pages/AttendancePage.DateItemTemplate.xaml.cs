/*
 * Builds, in code, a ViewCell row for the attendance date list. The row's five columns have the
 * same widths as the date header in the page layout: 95, star, star, 50 and 20. Labels bind to
 * AttendanceDate, Type, Duration and Codes, and a caret image fills the last column. Styles and
 * the weekday converter are looked up through FindResource.
 */
using System;
using Xamarin.Forms;
using Student360Mobile.Models;
using Student360Mobile.Services;

namespace Student360Mobile.Pages
{
	public partial class AttendancePage : ContentPage
	{
		private object LoadAttendanceItemTemplate()
		{
			var cell = new ViewCell { Height = 55 };

			var grid = new Grid
			{
				Margin = new Thickness(5, 0, 5, 0),
				VerticalOptions = LayoutOptions.Center
			};
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(95) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });

			var dateStack = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.Start
			};
			Grid.SetColumn(dateStack, 0);

			var dateLabel = new Label { Style = (Style)FindResource("smallListViewData") };
			// Dates are shown as two-digit month, day and year, for example 03/07/24.
			dateLabel.SetBinding(Label.TextProperty, new Binding("AttendanceDate", stringFormat: "{0:MM/dd/yy}"));
			dateStack.Children.Add(dateLabel);

			var dayLabel = new Label { Style = (Style)FindResource("smallListViewData") };
			// "GetDay" is the date-to-weekday converter that InitializeComponent registers in the
			// page resources.
			dayLabel.SetBinding(Label.TextProperty, new Binding("AttendanceDate", converter: (IValueConverter)FindResource("GetDay")));
			dateStack.Children.Add(dayLabel);

			grid.Children.Add(dateStack);

			var typeLabel = new Label
			{
				Style = (Style)FindResource("smallListViewData"),
				VerticalOptions = LayoutOptions.Start
			};
			Grid.SetColumn(typeLabel, 1);
			typeLabel.SetBinding(Label.TextProperty, new Binding("Type"));
			grid.Children.Add(typeLabel);

			var durationLabel = new Label
			{
				Style = (Style)FindResource("smallListViewData"),
				VerticalOptions = LayoutOptions.Start
			};
			Grid.SetColumn(durationLabel, 2);
			durationLabel.SetBinding(Label.TextProperty, new Binding("Duration"));
			grid.Children.Add(durationLabel);

			var codesLabel = new Label
			{
				HorizontalOptions = LayoutOptions.End,
				HorizontalTextAlignment = TextAlignment.End,
				Style = (Style)FindResource("smallListViewData"),
				VerticalOptions = LayoutOptions.Start
			};
			Grid.SetColumn(codesLabel, 3);
			codesLabel.SetBinding(Label.TextProperty, new Binding("Codes"));
			grid.Children.Add(codesLabel);

			var caretImage = new Image
			{
				HeightRequest = 20,
				HorizontalOptions = LayoutOptions.Center,
				Source = "rightcaret.png",
				VerticalOptions = LayoutOptions.Start
			};
			Grid.SetColumn(caretImage, 4);
			grid.Children.Add(caretImage);

			cell.View = grid;
			return cell;
		}

		/// <summary>
		/// Looks in the page's own resources first, then the application's, and returns null when
		/// neither has the key.
		/// </summary>
		private object FindResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out object value))
				return value;

			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;

			return null;
		}
	}
}
