/*
 * Builds in code the detail layout for a check-in/check-out entry. The layout holds a read-only
 * time field with Change and Now buttons, a reason editor with a character counter, and a list of
 * attachments. Controls bind to properties of the item's binding context, and button taps go to
 * handlers on the owning page held in root. root must be set before LoadDataTemplate runs.
 * Resources are looked up in the page first and then in the application.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
	public partial class CheckInOutDetailPage : ContentPage
	{
		private sealed partial class DetailTemplate
		{
			internal CheckInOutDetailPage root;

			internal object LoadDataTemplate()
			{
				// Local helper that checks the page's resource dictionary first, and uses the
				// application dictionary when the page has none or lacks the key.
				object FindResource(string key)
				{
					if (root.Resources != null && root.Resources.TryGetValue(key, out var value))
						return value;
					return Application.Current.Resources[key];
				}

				var grid = new Grid { RowSpacing = 2d };
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				// The last row takes the remaining height for the attachment list. The two columns
				// split the width 2:3, which is 40% and 60%.
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });

				var timeEditor = new Editor
				{
					AutoSize = EditorAutoSizeOption.Disabled,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					MaxLength = 75,
					MinimumHeightRequest = 100d,
					Placeholder = "Time",
					TextColor = (Color)FindResource("fontColor"),
					IsReadOnly = true
				};
				// One-way and read-only: the time text changes only when the model's Time property
				// changes, which is what the Now and Change handlers do.
				timeEditor.SetBinding(Editor.TextProperty, "Time", BindingMode.OneWay);
				grid.Children.Add(timeEditor, 0, 0);

				var timeButtons = new StackLayout { Orientation = StackOrientation.Horizontal };
				var changeButton = new Button { Text = "Change" };
				changeButton.Clicked += root.TimeChangeButton_Clicked;
				timeButtons.Children.Add(changeButton);
				var nowButton = new Button { Text = "Now" };
				nowButton.Clicked += root.TimeNowButton_Clicked;
				timeButtons.Children.Add(nowButton);
				grid.Children.Add(timeButtons, 1, 0);

				var reasonLayout = new StackLayout
				{
					MinimumHeightRequest = 250d,
					Spacing = 0d
				};
				// Two-way bound to Reason and capped at 500 characters; AutoSize lets the editor
				// grow as text is typed.
				var reasonEditor = new Editor
				{
					AutoSize = EditorAutoSizeOption.TextChanges,
					MinimumHeightRequest = 300d,
					Margin = new Thickness(5d, 0d, 5d, 0d),
					HorizontalOptions = LayoutOptions.FillAndExpand,
					MaxLength = 500,
					VerticalOptions = LayoutOptions.StartAndExpand,
					Placeholder = "Reason",
					TextColor = (Color)FindResource("fontColor")
				};
				reasonEditor.SetBinding(Editor.TextProperty, "Reason", BindingMode.TwoWay);
				reasonLayout.Children.Add(reasonEditor);
				grid.Children.Add(reasonLayout, 0, 1);
				Grid.SetColumnSpan(reasonLayout, 2);

				var counterLabel = new Label
				{
					Style = (Style)FindResource("minorLabel"),
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.EndAndExpand,
					VerticalTextAlignment = TextAlignment.Center,
					Padding = new Thickness(5d, 0d, 10d, 0d)
				};
				// The counter converter gets "500" as its parameter, which matches the editor's
				// MaxLength, and it recomputes whenever Reason changes.
				counterLabel.SetBinding(Label.TextProperty, new Binding("Reason", converter: (IValueConverter)FindResource("counter"), converterParameter: "500"));
				grid.Children.Add(counterLabel, 0, 2);
				Grid.SetColumnSpan(counterLabel, 2);

				var attachmentLabel = new Label
				{
					Text = "Attachment",
					Style = (Style)FindResource("minorLabel"),
					VerticalOptions = LayoutOptions.StartAndExpand,
					VerticalTextAlignment = TextAlignment.Start,
					Padding = new Thickness(5d, 0d, 0d, 0d)
				};
				grid.Children.Add(attachmentLabel, 0, 3);
				Grid.SetColumnSpan(attachmentLabel, 2);

				var attachmentsLayout = new StackLayout
				{
					Padding = new Thickness(5d, 5d, 5d, 0d),
					VerticalOptions = LayoutOptions.Fill
				};
				attachmentsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "SubmissionAttachment");
				// Each attachment row is built by the page's own LoadDataTemplate method, so the
				// row layout is defined on the page rather than in this class.
				BindableLayout.SetItemTemplate(attachmentsLayout, new DataTemplate(root.LoadDataTemplate));
				grid.Children.Add(attachmentsLayout, 0, 4);
				Grid.SetColumnSpan(attachmentsLayout, 2);

				return grid;
			}
		}
	}
}
