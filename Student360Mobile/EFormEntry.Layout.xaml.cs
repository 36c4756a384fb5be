/*
 * Builds the e-form entry page in code as a four-row grid: a title bar with Submit and Cancel, a
 * student header, a scrolling formStack for form content, and a footer with Previous, Save and
 * finish later, and Next.
 */
using System.Net.Http;
using System.Drawing;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Student360Mobile.CustomControls;
using Acr.UserDialogs;
using Student360Mobile.Helpers;
using System.Web;
using Student360Mobile.Models;

namespace Student360Mobile
{
	public partial class EFormEntry : ContentPage
	{
		public EFormEntry ()
		{
			InitializeComponent ();
          
        }

		private static T StaticResource<T>(string key)
		{
			return (T)Application.Current.Resources[key];
		}

		private static string Translate(string key)
		{
			return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
		}

		private void InitializeComponent()
		{
			Resources = new ResourceDictionary();
			SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
			Visual = VisualMarker.Material;

			FormGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
			TitleRow = new RowDefinition { Height = 70 };
			StudentHeaderRow = new RowDefinition { Height = 60 };
			FormDetailsRow = new RowDefinition { Height = GridLength.Star };
			FormFooterRow = new RowDefinition { Height = 75 };
			FormGrid.RowDefinitions.Add(TitleRow);
			FormGrid.RowDefinitions.Add(StudentHeaderRow);
			FormGrid.RowDefinitions.Add(FormDetailsRow);
			FormGrid.RowDefinitions.Add(FormFooterRow);
			FormGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			// Title bar
			var titleGrid = new Grid
			{
				Margin = new Thickness(0),
				Padding = new Thickness(3),
				BackgroundColor = StaticResource<Xamarin.Forms.Color>("ixroliaBlue"),
				HorizontalOptions = LayoutOptions.Fill
			};
			Grid.SetRow(titleGrid, 0);
			Grid.SetColumn(titleGrid, 0);
			titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

			var titleStack = new StackLayout
			{
				Margin = new Thickness(20, 0, 20, 0),
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			Grid.SetColumn(titleStack, 0);
			FormTitleLabel = new Label
			{
				FontFamily = StaticResource<string>("MediumFont"),
				LineBreakMode = LineBreakMode.WordWrap,
				Style = StaticResource<Style>("minorLabel"),
				TextColor = Xamarin.Forms.Color.White,
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center
			};
			titleStack.Children.Add(FormTitleLabel);
			titleGrid.Children.Add(titleStack);

			SubmitButtonStack = new StackLayout
			{
				Margin = new Thickness(5, 4, 5, 4),
				HorizontalOptions = LayoutOptions.End,
				IsVisible = false,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetColumn(SubmitButtonStack, 1);
			var submitTap = new TapGestureRecognizer();
			submitTap.Tapped += SubmitButton_Tapped;
			SubmitButtonStack.GestureRecognizers.Add(submitTap);
			SubmitMaterialIcon = new Label
			{
				HeightRequest = 30,
				HorizontalOptions = LayoutOptions.Center,
				Style = StaticResource<Style>("menuIcon"),
				TextColor = Xamarin.Forms.Color.White,
				VerticalTextAlignment = TextAlignment.Center
			};
			SubmitButtonStack.Children.Add(SubmitMaterialIcon);
			SubmitButtonStack.Children.Add(new Label
			{
				Margin = new Thickness(0, 1, 0, 1),
				HorizontalOptions = LayoutOptions.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				Style = StaticResource<Style>("minorLabel"),
				Text = Translate("Submit"),
				TextColor = Xamarin.Forms.Color.White,
				VerticalTextAlignment = TextAlignment.Center
			});
			titleGrid.Children.Add(SubmitButtonStack);

			var cancelStack = new StackLayout
			{
				Margin = new Thickness(5, 4, 5, 4),
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetColumn(cancelStack, 2);
			var cancelTap = new TapGestureRecognizer();
			cancelTap.Tapped += CancelButton_Tapped;
			cancelStack.GestureRecognizers.Add(cancelTap);
			CancelMaterialIcon = new Label
			{
				HeightRequest = 30,
				HorizontalOptions = LayoutOptions.Center,
				Style = StaticResource<Style>("menuIcon"),
				TextColor = Xamarin.Forms.Color.White,
				VerticalTextAlignment = TextAlignment.Center
			};
			cancelStack.Children.Add(CancelMaterialIcon);
			cancelStack.Children.Add(new Label
			{
				Margin = new Thickness(0, 1, 0, 1),
				HorizontalOptions = LayoutOptions.Center,
				LineBreakMode = LineBreakMode.NoWrap,
				Style = StaticResource<Style>("minorLabel"),
				Text = Translate("Cancel"),
				TextColor = Xamarin.Forms.Color.White,
				VerticalTextAlignment = TextAlignment.Center
			});
			titleGrid.Children.Add(cancelStack);
			FormGrid.Children.Add(titleGrid);

			// Student header
			var headerStack = new StackLayout
			{
				Margin = new Thickness(0),
				Padding = new Thickness(3),
				HorizontalOptions = LayoutOptions.Fill,
				Orientation = StackOrientation.Vertical
			};
			Grid.SetRow(headerStack, 1);
			Grid.SetColumn(headerStack, 0);

			StudentHeaderGrid = new Grid
			{
				Padding = new Thickness(0),
				HorizontalOptions = LayoutOptions.StartAndExpand
			};
			RowHeader = new RowDefinition { Height = 45 };
			StudentHeaderGrid.RowDefinitions.Add(RowHeader);
			StudentHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			StudentHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			StudentImage = new Xamarin.Forms.Image
			{
				Aspect = Aspect.Fill,
				WidthRequest = 35
			};
			Grid.SetRow(StudentImage, 0);
			Grid.SetColumn(StudentImage, 0);
			StudentHeaderGrid.Children.Add(StudentImage);

			var studentNameStack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Start,
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetRow(studentNameStack, 0);
			Grid.SetColumn(studentNameStack, 1);
			StudentNameLine1 = new Label
			{
				Margin = new Thickness(10, 0, 0, 0),
				Style = StaticResource<Style>("majorLabel")
			};
			studentNameStack.Children.Add(StudentNameLine1);
			StudentNameLine2 = new Label
			{
				Margin = new Thickness(10, 0, 0, 0),
				TextType = TextType.Html,
				Style = StaticResource<Style>("minorLabel")
			};
			studentNameStack.Children.Add(StudentNameLine2);
			StudentHeaderGrid.Children.Add(studentNameStack);
			headerStack.Children.Add(StudentHeaderGrid);

			FormNameLabel = new Label
			{
				Margin = new Thickness(0, 5, 0, 0),
				FontFamily = StaticResource<string>("BoldFont"),
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			headerStack.Children.Add(FormNameLabel);
			FormGrid.Children.Add(headerStack);

			// Form details
			var formScroll = new ScrollView { VerticalOptions = LayoutOptions.Start };
			Grid.SetRow(formScroll, 2);
			Grid.SetColumn(formScroll, 0);
			formStack = new StackLayout
			{
				Margin = new Thickness(8, 0, 8, 4),
				Orientation = StackOrientation.Vertical,
				Spacing = 0
			};
			formScroll.Content = formStack;
			FormGrid.Children.Add(formScroll);

			// Footer
			var footerStack = new StackLayout
			{
				BackgroundColor = Xamarin.Forms.Color.FromHex("#E8EAF6"),
				Orientation = StackOrientation.Horizontal
			};
			Grid.SetRow(footerStack, 3);
			Grid.SetColumn(footerStack, 0);

			LeftIconStack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				IsVisible = false,
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 70
			};
			var previousTap = new TapGestureRecognizer();
			previousTap.Tapped += PreviousButton_Tapped;
			LeftIconStack.GestureRecognizers.Add(previousTap);
			LeftMetarialIcon = new Label
			{
				HeightRequest = 32,
				HorizontalOptions = LayoutOptions.Center,
				Style = StaticResource<Style>("MetarialIconBig"),
				VerticalTextAlignment = TextAlignment.Center
			};
			LeftIconStack.Children.Add(LeftMetarialIcon);
			LeftMaterialLabel = new Label
			{
				Margin = new Thickness(0, 3, 0, 0),
				HorizontalOptions = LayoutOptions.Center,
				Style = StaticResource<Style>("minorLabel"),
				Text = Translate("Previous"),
				VerticalTextAlignment = TextAlignment.Center
			};
			LeftIconStack.Children.Add(LeftMaterialLabel);
			footerStack.Children.Add(LeftIconStack);

			SaveFinishLaterStack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				IsVisible = false,
				VerticalOptions = LayoutOptions.Center
			};
			var saveFinishLaterTap = new TapGestureRecognizer();
			saveFinishLaterTap.Tapped += SaveFinishLaterButton_Tapped;
			SaveFinishLaterStack.GestureRecognizers.Add(saveFinishLaterTap);
			SaveFinishLaterMetarialIcon = new Label
			{
				HeightRequest = 32,
				HorizontalOptions = LayoutOptions.Center,
				Style = StaticResource<Style>("MetarialIconBig"),
				TextColor = Xamarin.Forms.Color.Black,
				VerticalTextAlignment = TextAlignment.Center
			};
			SaveFinishLaterStack.Children.Add(SaveFinishLaterMetarialIcon);
			SaveFinishLaterMetarialLabel = new Label
			{
				Margin = new Thickness(0, 3, 0, 0),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Style = StaticResource<Style>("minorLabel"),
				Text = Translate("SaveAndFinishLater"),
				VerticalTextAlignment = TextAlignment.Center
			};
			SaveFinishLaterStack.Children.Add(SaveFinishLaterMetarialLabel);
			footerStack.Children.Add(SaveFinishLaterStack);

			RightIconStack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.EndAndExpand,
				IsVisible = false,
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 70
			};
			var nextTap = new TapGestureRecognizer();
			nextTap.Tapped += NextButton_Tapped;
			RightIconStack.GestureRecognizers.Add(nextTap);
			RightMetarialIcon = new Label
			{
				HeightRequest = 32,
				HorizontalOptions = LayoutOptions.Center,
				Style = StaticResource<Style>("MetarialIconBig"),
				VerticalTextAlignment = TextAlignment.Center
			};
			RightIconStack.Children.Add(RightMetarialIcon);
			RightMaterialLabel = new Label
			{
				Margin = new Thickness(0, 3, 0, 0),
				HorizontalOptions = LayoutOptions.Center,
				Style = StaticResource<Style>("minorLabel"),
				Text = Translate("Next"),
				VerticalTextAlignment = TextAlignment.Center
			};
			RightIconStack.Children.Add(RightMaterialLabel);
			footerStack.Children.Add(RightIconStack);
			FormGrid.Children.Add(footerStack);

			Content = FormGrid;
		}
    }
}
