/*
 * Builds a list cell for one student's lunch status. The top row holds name and lunch-code labels
 * and a hidden expiry label, each bound to a property of the cell's binding context, above a
 * full-width separator. Styles are looked up by key in the page's resources, then in the
 * application's.
 */
using Xamarin.Forms;

using Student360Mobile.Models;

namespace Student360Mobile.Pages
{
	public partial class FRMAStudentSummaryPage
	{
		private ViewCell CreateStudentStatusCell()
		{
			var grid = new Grid { Padding = new Thickness(8.0) };
			// The star column takes whatever width the two auto-sized columns leave, so long names
			// get the spare space.
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			var nameLabel = new Label { Style = FindResourceStyle("minorLabel") };
			nameLabel.SetBinding(Label.TextProperty, nameof(FreeReducedMealAppStudentLunchStatus.DisplayName));
			Grid.SetRow(nameLabel, 0);
			Grid.SetColumn(nameLabel, 0);
			grid.Children.Add(nameLabel);

			var lunchCodeLabel = new Label { Style = FindResourceStyle("minorLabel") };
			lunchCodeLabel.SetBinding(Label.TextProperty, nameof(FreeReducedMealAppStudentLunchStatus.LunchCode));
			Grid.SetRow(lunchCodeLabel, 0);
			Grid.SetColumn(lunchCodeLabel, 1);
			grid.Children.Add(lunchCodeLabel);

			// Starts hidden; its binding still sets the text while invisible.
			var expiresLabel = new Label { Style = FindResourceStyle("minorLabel"), IsVisible = false };
			expiresLabel.SetBinding(Label.TextProperty, nameof(FreeReducedMealAppStudentLunchStatus.Expires));
			Grid.SetRow(expiresLabel, 0);
			Grid.SetColumn(expiresLabel, 2);
			grid.Children.Add(expiresLabel);

			var separator = new BoxView { Style = FindResourceStyle("separator") };
			Grid.SetRow(separator, 1);
			Grid.SetColumn(separator, 0);
			// Spanning all three columns runs the separator under the whole row.
			Grid.SetColumnSpan(separator, 3);
			grid.Children.Add(separator);

			return new ViewCell { View = grid };
		}

		private Style FindResourceStyle(string key)
		{
			object value;
			// A page resource wins over an application resource with the same key. A non-Style
			// value becomes null through the cast, and a key found in neither returns null.
			if (Resources != null && Resources.TryGetValue(key, out value))
				return value as Style;
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value as Style;
			return null;
		}
	}
}
