/*
 * Builds the student-add page's view tree in code. A five-row grid holds a header with save, title
 * and back; year and step texts; a picker between arrows; a scrolling stack repeating
 * FormDataItemTemplate for each formData item; and a footer with add and delete.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;

using Student360Mobile.Converters;
using Student360Mobile.ViewModels;

namespace Student360Mobile.Pages
{
	public partial class OnlineRegStudentAddV10 : ContentPage
	{
		OnlineRegStudentInfoViewModel vm;
		Grid FormGrid;
		Picker DataItemPicker;
		StackLayout AddNewContactStack, DeleteStudentStack, FormDataStack, RegisterFamilyStudentStepInfoStack;
		Label AddNewMetarialIcon, AddNewParentLabel, BackMaterialIcon, DeleteNewMetarialIcon, DeleteParentLabel, FormTitleLabel, NextStudentMetarialIcon, PreviousStudentMetarialIcon, RegisterFamilyStudentTitle1Label, RegisterFamilyStudentTitle2Label, RegisterFamilyStudentTitle3Label, SaveMaterialIcon, YearLabel;

		private void InitializeComponent()
		{
			vm = new OnlineRegStudentInfoViewModel();

			Resources = new ResourceDictionary();
			Resources.Add("HideShow", new OnlineRegFieldsDisplayConverter());
			Resources.Add("EnableMe", new OnlineRegFieldsEnableConverter());
			Resources.Add("BoolReverse", new BoolReverseConverter());
			Resources.Add("DisabledColor", new BoolToDisabledItemColor());
			Resources.Add("V10", new ShowIfV10Converter());

			Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);
			Visual = VisualMarker.Material;
			BindingContext = vm;

			FormGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
			FormGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(55) });
			FormGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			FormGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			FormGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			FormGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			FormGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			// Header bar
			var headerStack = new StackLayout
			{
				Margin = new Thickness(0),
				Padding = new Thickness(3),
				Orientation = StackOrientation.Horizontal,
				BackgroundColor = (Color)FindStaticResource("ixroliaBlue"),
				HorizontalOptions = LayoutOptions.Fill
			};
			Grid.SetRow(headerStack, 0);
			Grid.SetColumn(headerStack, 0);

			var saveStack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(10, 4, 10, 1)
			};
			var saveTap = new TapGestureRecognizer();
			saveTap.Tapped += SaveFormClicked;
			saveStack.GestureRecognizers.Add(saveTap);
			SaveMaterialIcon = new Label
			{
				HeightRequest = 20,
				Style = (Style)FindStaticResource("menuIcon"),
				HorizontalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center,
				TextColor = Color.White
			};
			saveStack.Children.Add(SaveMaterialIcon);
			saveStack.Children.Add(new Label
			{
				Margin = new Thickness(0, 1, 0, 1),
				Style = (Style)FindStaticResource("minorLabel"),
				HorizontalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center,
				Text = TranslateText("Save"),
				TextColor = Color.White
			});
			headerStack.Children.Add(saveStack);

			var titleStack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Margin = new Thickness(20, 4, 20, 0),
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			FormTitleLabel = new Label
			{
				Style = (Style)FindStaticResource("majorLabel"),
				LineBreakMode = LineBreakMode.WordWrap,
				TextColor = Color.White,
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center
			};
			titleStack.Children.Add(FormTitleLabel);
			headerStack.Children.Add(titleStack);

			var backStack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.End,
				Margin = new Thickness(10, 4, 10, 1)
			};
			var backTap = new TapGestureRecognizer();
			backTap.Tapped += BackButton_Tapped;
			backStack.GestureRecognizers.Add(backTap);
			BackMaterialIcon = new Label
			{
				HeightRequest = 20,
				Style = (Style)FindStaticResource("menuIcon"),
				HorizontalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center,
				TextColor = Color.White
			};
			backStack.Children.Add(BackMaterialIcon);
			backStack.Children.Add(new Label
			{
				Margin = new Thickness(0, 1, 0, 1),
				Style = (Style)FindStaticResource("minorLabel"),
				HorizontalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center,
				Text = "Back",
				LineBreakMode = LineBreakMode.NoWrap,
				TextColor = Color.White
			});
			headerStack.Children.Add(backStack);
			FormGrid.Children.Add(headerStack);

			// Year and step information
			var infoStack = new StackLayout();
			Grid.SetRow(infoStack, 1);
			Grid.SetColumn(infoStack, 0);

			YearLabel = new Label
			{
				Margin = new Thickness(0, 2, 5, 2),
				Style = (Style)FindStaticResource("minorLabel"),
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.EndAndExpand
			};
			infoStack.Children.Add(YearLabel);

			RegisterFamilyStudentStepInfoStack = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				BackgroundColor = Color.FromHex("#F5F5F5"),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(0, 10, 0, 0)
			};
			Grid.SetRow(RegisterFamilyStudentStepInfoStack, 0);
			Grid.SetColumn(RegisterFamilyStudentStepInfoStack, 0);
			Grid.SetColumnSpan(RegisterFamilyStudentStepInfoStack, 2);
			RegisterFamilyStudentStepInfoStack.Children.Add(new Label
			{
				Margin = new Thickness(10, 3, 0, 3),
				Text = TranslateText("RegisterFamilyStudentStepInfo"),
				FontAttributes = FontAttributes.Bold,
				Style = (Style)FindStaticResource("majorLabel"),
				VerticalOptions = LayoutOptions.Center
			});
			infoStack.Children.Add(RegisterFamilyStudentStepInfoStack);

			RegisterFamilyStudentTitle1Label = new Label
			{
				Margin = new Thickness(10, 3, 0, 3),
				Text = TranslateText("RegisterFamilyStudentTitle1"),
				Style = (Style)FindStaticResource("minorLabel"),
				VerticalOptions = LayoutOptions.Center
			};
			infoStack.Children.Add(RegisterFamilyStudentTitle1Label);

			RegisterFamilyStudentTitle2Label = new Label
			{
				Margin = new Thickness(10, 3, 0, 3),
				Text = TranslateText("RegisterFamilyStudentTitle2"),
				Style = (Style)FindStaticResource("minorLabel"),
				VerticalOptions = LayoutOptions.Center
			};
			infoStack.Children.Add(RegisterFamilyStudentTitle2Label);

			RegisterFamilyStudentTitle3Label = new Label
			{
				Margin = new Thickness(10, 3, 0, 3),
				Text = "",
				Style = (Style)FindStaticResource("minorLabel"),
				VerticalOptions = LayoutOptions.Center
			};
			infoStack.Children.Add(RegisterFamilyStudentTitle3Label);
			FormGrid.Children.Add(infoStack);

			// Student selector
			var selectorStack = new StackLayout
			{
				Margin = new Thickness(0),
				Padding = new Thickness(3),
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			Grid.SetRow(selectorStack, 2);
			Grid.SetColumn(selectorStack, 0);

			var previousStack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(10, 5, 5, 0)
			};
			var previousTap = new TapGestureRecognizer();
			previousTap.Tapped += PreviousDataItemButtonClicked;
			previousStack.GestureRecognizers.Add(previousTap);
			PreviousStudentMetarialIcon = new Label
			{
				HeightRequest = 20,
				Margin = new Thickness(0, 5, 0, 0),
				Style = (Style)FindStaticResource("menuIcon"),
				HorizontalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center
			};
			previousStack.Children.Add(PreviousStudentMetarialIcon);
			selectorStack.Children.Add(previousStack);

			DataItemPicker = new Picker
			{
				Margin = new Thickness(3, 3, 0, 3),
				Title = "",
				Style = (Style)FindStaticResource("majorPicker"),
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 260,
				ItemDisplayBinding = new Binding("CodeDescription")
			};
			Xamarin.Forms.PlatformConfiguration.iOSSpecific.Picker.SetUpdateMode(DataItemPicker, Xamarin.Forms.PlatformConfiguration.iOSSpecific.UpdateMode.WhenFinished);
			DataItemPicker.SelectedIndexChanged += DataItemPicker_SelectedIndexChanged;
			selectorStack.Children.Add(DataItemPicker);

			var nextStack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(5, 5, 10, 0)
			};
			var nextTap = new TapGestureRecognizer();
			nextTap.Tapped += NextDataItemButtonClicked;
			nextStack.GestureRecognizers.Add(nextTap);
			NextStudentMetarialIcon = new Label
			{
				HeightRequest = 20,
				Margin = new Thickness(0, 5, 0, 0),
				Style = (Style)FindStaticResource("menuIcon"),
				HorizontalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center
			};
			nextStack.Children.Add(NextStudentMetarialIcon);
			selectorStack.Children.Add(nextStack);
			FormGrid.Children.Add(selectorStack);

			// Form fields
			var formScroll = new ScrollView();
			Grid.SetRow(formScroll, 3);
			Grid.SetColumn(formScroll, 0);

			FormDataStack = new StackLayout();
			FormDataStack.SetBinding(BindableLayout.ItemsSourceProperty, "formData");
			var formDataItemLoader = new FormDataItemTemplate();
			var formDataItemTemplate = new DataTemplate(formDataItemLoader.LoadDataTemplate);
			formDataItemLoader.parentValues = new object[] { formDataItemTemplate, FormDataStack, formScroll, FormGrid, this };
			formDataItemLoader.root = this;
			BindableLayout.SetItemTemplate(FormDataStack, formDataItemTemplate);
			formScroll.Content = FormDataStack;
			FormGrid.Children.Add(formScroll);

			// Footer actions
			var footerStack = new StackLayout
			{
				BackgroundColor = Color.FromHex("#E8EAF6")
			};
			Grid.SetRow(footerStack, 4);
			Grid.SetColumn(footerStack, 0);

			var actionsStack = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Margin = new Thickness(10, 0, 10, 4)
			};

			AddNewContactStack = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(10, 5, 10, 0)
			};
			var addTap = new TapGestureRecognizer();
			addTap.Tapped += AddContactClicked;
			AddNewContactStack.GestureRecognizers.Add(addTap);
			AddNewMetarialIcon = new Label
			{
				HeightRequest = 21,
				Style = (Style)FindStaticResource("menuIcon"),
				VerticalTextAlignment = TextAlignment.Center
			};
			AddNewContactStack.Children.Add(AddNewMetarialIcon);
			AddNewParentLabel = new Label
			{
				Style = (Style)FindStaticResource("gridHeader"),
				FontAttributes = FontAttributes.Bold,
				TextColor = (Color)FindStaticResource("ixroliaKellyGreen"),
				VerticalTextAlignment = TextAlignment.Center,
				Text = "Add Student"
			};
			AddNewContactStack.Children.Add(AddNewParentLabel);
			actionsStack.Children.Add(AddNewContactStack);

			DeleteStudentStack = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(10, 5, 10, 0)
			};
			var deleteTap = new TapGestureRecognizer();
			deleteTap.Tapped += DeleteStudentClicked;
			DeleteStudentStack.GestureRecognizers.Add(deleteTap);
			DeleteNewMetarialIcon = new Label
			{
				HeightRequest = 21,
				Style = (Style)FindStaticResource("menuIcon"),
				VerticalTextAlignment = TextAlignment.Center
			};
			DeleteStudentStack.Children.Add(DeleteNewMetarialIcon);
			DeleteParentLabel = new Label
			{
				Style = (Style)FindStaticResource("gridHeader"),
				FontAttributes = FontAttributes.Bold,
				TextColor = Color.Red,
				VerticalTextAlignment = TextAlignment.Center,
				Text = TranslateText("Delete")
			};
			DeleteStudentStack.Children.Add(DeleteParentLabel);
			actionsStack.Children.Add(DeleteStudentStack);

			footerStack.Children.Add(actionsStack);
			FormGrid.Children.Add(footerStack);

			Content = FormGrid;
		}

		private static string TranslateText(string key)
		{
			return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
		}

		private object FindStaticResource(string key)
		{
			object value;
			if (Resources != null && Resources.TryGetValue(key, out value))
				return value;
			// Page resources take precedence, and only a key missing there falls back to the
			// application dictionary.
			return Application.Current.Resources[key];
		}
	}
}
