/*
 * Builds the non-resident parent page in code. It creates the view model as binding context and
 * registers the converter resources. It then lays out a grid with a header (Save, Start Over), a
 * record picker with previous and next arrows, and a no-data message that shares the picker's row.
 * Below these sit a scrolling form whose items come from the formData binding, and a footer with
 * the agree checkbox, the add and delete actions and the navigation buttons.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Xamarin.Auth;
using Student360Mobile.Models;
using Xamarin.Essentials;
using System.Net.Http.Headers;
using Student360Mobile.Pages;
using System.Drawing;
using Student360Mobile.ViewModels;
using Plugin.SimpleAudioPlayer;

namespace Student360Mobile.Pages

{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OnlineRegNonResidentParentUpdate : ContentPage
	{
		/// <summary>
		/// Created in InitializeComponent; the event handlers in the other part of this class read
		/// and set its IsDirty and formData.
		/// </summary>
		private OnlineRegNonResidentParentViewModel vm;
		private Grid FormGrid;
		private Xamarin.Forms.Label SaveMaterialIcon;
		private Xamarin.Forms.Label FormTitleLabel;
		private Xamarin.Forms.Label RefreshMaterialIcon;
		private StackLayout DataItemStack;
		private Xamarin.Forms.Label PreviousNonResidentMetarialIcon;
		private Picker DataItemPicker;
		private Xamarin.Forms.Label NextNonResidentMetarialIcon;
		private StackLayout NoDataStack;
		private Xamarin.Forms.Label NoData;
		private StackLayout FormDataStack;
		private StackLayout StackStudentAssociated;
		private CheckBox cBoxIAgree;
		private StackLayout ButtonStack;
		private StackLayout AddNewContactStack;
		private Xamarin.Forms.Label AddNewMetarialIcon;
		private Xamarin.Forms.Label AddNewParentLabel;
		private StackLayout DeleteNonResidentStack;
		private Xamarin.Forms.Label DeleteNewMetarialIcon;
		private Xamarin.Forms.Label DeleteNonResidentLabel;
		private Xamarin.Forms.Label FormNumberLabel;
		private Xamarin.Forms.Label LeftMetarialIcon;
		private Xamarin.Forms.Label LeftMaterialLabel;
		private Xamarin.Forms.Label ReturnListMetarialIcon;
		private Xamarin.Forms.Label ReturnListMaterialLabel;
		private Xamarin.Forms.Label RightMetarialIcon;
		private Xamarin.Forms.Label RightMaterialLabel;

		/// <summary>
		/// Page resources are checked first, then the application's. A key found in neither makes
		/// the indexer throw.
		/// </summary>
		private object FindStaticResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out object value))
				return value;
			return Xamarin.Forms.Application.Current.Resources[key];
		}

		/// <summary>
		/// Runs TranslateExtension outside XAML with a null service provider and returns the string
		/// it provides for key.
		/// </summary>
		private static string Translate(string key)
		{
			return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
		}

		/// <summary>
		/// Every control field above is assigned here, so handlers that use them work only after
		/// this has run.
		/// </summary>
		private void InitializeComponent()
		{
			vm = new OnlineRegNonResidentParentViewModel();

			Resources = new ResourceDictionary();
			Resources.Add("HideShow", new Student360Mobile.Converters.OnlineRegFieldsDisplayConverter());
			Resources.Add("EnableMe", new Student360Mobile.Converters.OnlineRegFieldsEnableConverter());
			Resources.Add("BoolReverse", new Student360Mobile.Converters.BoolReverseConverter());
			Resources.Add("DisabledColor", new Student360Mobile.Converters.BoolToDisabledItemColor());

			SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
			Visual = VisualMarker.Material;
			BindingContext = vm;

			FormGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
			FormGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(55) });
			FormGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			FormGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			FormGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			FormGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			FormGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			// Header bar
			var headerStack = new StackLayout
			{
				Margin = new Thickness(0),
				Padding = new Thickness(3),
				Orientation = StackOrientation.Horizontal,
				BackgroundColor = (Xamarin.Forms.Color)FindStaticResource("ixroliaBlue"),
				HorizontalOptions = LayoutOptions.Fill
			};
			Grid.SetRow(headerStack, 0);
			Grid.SetColumn(headerStack, 0);

			var saveStack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(10, 4, 10, 4)
			};
			var saveTap = new TapGestureRecognizer();
			saveTap.Tapped += SaveFormClicked;
			saveStack.GestureRecognizers.Add(saveTap);

			SaveMaterialIcon = new Xamarin.Forms.Label { HeightRequest = 20 };
			SaveMaterialIcon.Style = (Style)FindStaticResource("menuIcon");
			SaveMaterialIcon.HorizontalOptions = LayoutOptions.Center;
			SaveMaterialIcon.VerticalTextAlignment = TextAlignment.Center;
			SaveMaterialIcon.TextColor = Xamarin.Forms.Color.White;
			saveStack.Children.Add(SaveMaterialIcon);

			var saveLabel = new Xamarin.Forms.Label { Margin = new Thickness(0, 1, 0, 1) };
			saveLabel.Style = (Style)FindStaticResource("minorLabel");
			saveLabel.HorizontalOptions = LayoutOptions.Center;
			saveLabel.VerticalTextAlignment = TextAlignment.Center;
			saveLabel.Text = Translate("Save");
			saveLabel.TextColor = Xamarin.Forms.Color.White;
			saveStack.Children.Add(saveLabel);
			headerStack.Children.Add(saveStack);

			var titleStack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Margin = new Thickness(20, 0, 20, 0),
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			FormTitleLabel = new Xamarin.Forms.Label();
			FormTitleLabel.FontFamily = (string)FindStaticResource("MediumFont");
			FormTitleLabel.LineBreakMode = LineBreakMode.WordWrap;
			FormTitleLabel.TextColor = Xamarin.Forms.Color.White;
			FormTitleLabel.VerticalOptions = LayoutOptions.Center;
			FormTitleLabel.VerticalTextAlignment = TextAlignment.Center;
			titleStack.Children.Add(FormTitleLabel);
			headerStack.Children.Add(titleStack);

			var resetStack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.End,
				Margin = new Thickness(10, 4, 10, 4)
			};
			var resetTap = new TapGestureRecognizer();
			resetTap.Tapped += ResetButton_Tapped;
			resetStack.GestureRecognizers.Add(resetTap);

			RefreshMaterialIcon = new Xamarin.Forms.Label { HeightRequest = 20 };
			RefreshMaterialIcon.Style = (Style)FindStaticResource("menuIcon");
			RefreshMaterialIcon.HorizontalOptions = LayoutOptions.Center;
			RefreshMaterialIcon.VerticalTextAlignment = TextAlignment.Center;
			RefreshMaterialIcon.TextColor = Xamarin.Forms.Color.White;
			resetStack.Children.Add(RefreshMaterialIcon);

			var startOverLabel = new Xamarin.Forms.Label { Margin = new Thickness(0, 1, 0, 1) };
			startOverLabel.Style = (Style)FindStaticResource("minorLabel");
			startOverLabel.HorizontalOptions = LayoutOptions.Center;
			startOverLabel.VerticalTextAlignment = TextAlignment.Center;
			startOverLabel.Text = "Start Over";
			startOverLabel.LineBreakMode = LineBreakMode.NoWrap;
			startOverLabel.TextColor = Xamarin.Forms.Color.White;
			resetStack.Children.Add(startOverLabel);
			headerStack.Children.Add(resetStack);
			FormGrid.Children.Add(headerStack);

			// Record selector
			DataItemStack = new StackLayout
			{
				Margin = new Thickness(0),
				Padding = new Thickness(3),
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			Grid.SetRow(DataItemStack, 1);
			Grid.SetColumn(DataItemStack, 0);

			var previousItemStack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(10, 5, 5, 0)
			};
			var previousItemTap = new TapGestureRecognizer();
			previousItemTap.Tapped += PreviousDataItemButtonClicked;
			previousItemStack.GestureRecognizers.Add(previousItemTap);

			PreviousNonResidentMetarialIcon = new Xamarin.Forms.Label { HeightRequest = 20, Margin = new Thickness(0, 5, 0, 0) };
			PreviousNonResidentMetarialIcon.Style = (Style)FindStaticResource("menuIcon");
			PreviousNonResidentMetarialIcon.HorizontalOptions = LayoutOptions.Center;
			PreviousNonResidentMetarialIcon.VerticalTextAlignment = TextAlignment.Center;
			previousItemStack.Children.Add(PreviousNonResidentMetarialIcon);
			DataItemStack.Children.Add(previousItemStack);

			DataItemPicker = new Picker { Margin = new Thickness(3, 3, 0, 3), Title = "" };
			DataItemPicker.Style = (Style)FindStaticResource("majorPicker");
			DataItemPicker.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Picker.UpdateModeProperty, Xamarin.Forms.PlatformConfiguration.iOSSpecific.UpdateMode.WhenFinished);
			DataItemPicker.HorizontalOptions = LayoutOptions.Fill;
			DataItemPicker.VerticalOptions = LayoutOptions.Center;
			DataItemPicker.WidthRequest = 260;
			DataItemPicker.ItemDisplayBinding = new Binding("CodeDescription");
			DataItemPicker.SelectedIndexChanged += DataItemPicker_SelectedIndexChanged;
			DataItemStack.Children.Add(DataItemPicker);

			var nextItemStack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(5, 5, 10, 0)
			};
			var nextItemTap = new TapGestureRecognizer();
			nextItemTap.Tapped += NextDataItemButtonClicked;
			nextItemStack.GestureRecognizers.Add(nextItemTap);

			NextNonResidentMetarialIcon = new Xamarin.Forms.Label { HeightRequest = 20, Margin = new Thickness(0, 5, 0, 0) };
			NextNonResidentMetarialIcon.Style = (Style)FindStaticResource("menuIcon");
			NextNonResidentMetarialIcon.HorizontalOptions = LayoutOptions.Center;
			NextNonResidentMetarialIcon.VerticalTextAlignment = TextAlignment.Center;
			nextItemStack.Children.Add(NextNonResidentMetarialIcon);
			DataItemStack.Children.Add(nextItemStack);
			FormGrid.Children.Add(DataItemStack);

			// No data message
			NoDataStack = new StackLayout
			{
				Margin = new Thickness(0),
				Padding = new Thickness(3),
				IsVisible = false
			};
			Grid.SetRow(NoDataStack, 1);
			Grid.SetColumn(NoDataStack, 0);

			NoData = new Xamarin.Forms.Label { Margin = new Thickness(3, 13, 0, 3) };
			NoData.Text = Translate("ORNonResNoData");
			NoData.Style = (Style)FindStaticResource("minorLabel");
			NoData.VerticalOptions = LayoutOptions.Center;
			NoDataStack.Children.Add(NoData);
			FormGrid.Children.Add(NoDataStack);

			// Form fields
			var formScroll = new ScrollView();
			Grid.SetRow(formScroll, 2);
			Grid.SetColumn(formScroll, 0);

			var formContentGrid = new Grid();
			formContentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			formContentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			FormDataStack = new StackLayout();
			Grid.SetRow(FormDataStack, 0);
			Grid.SetColumn(FormDataStack, 0);
			FormDataStack.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("formData"));
			BindableLayout.SetItemTemplate(FormDataStack, new DataTemplate(LoadFormDataTemplate));
			formContentGrid.Children.Add(FormDataStack);

			StackStudentAssociated = new StackLayout
			{
				Spacing = 0,
				Padding = new Thickness(0)
			};
			Grid.SetRow(StackStudentAssociated, 1);
			Grid.SetColumn(StackStudentAssociated, 0);
			formContentGrid.Children.Add(StackStudentAssociated);

			formScroll.Content = formContentGrid;
			FormGrid.Children.Add(formScroll);

			// Footer
			var footerStack = new StackLayout
			{
				BackgroundColor = Xamarin.Forms.Color.FromRgb(232, 234, 246)
			};
			Grid.SetRow(footerStack, 4);
			Grid.SetColumn(footerStack, 0);

			var agreeStack = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Margin = new Thickness(0, 2, 0, 0)
			};
			cBoxIAgree = new CheckBox { HeightRequest = 22 };
			cBoxIAgree.CheckedChanged += CheckBox_CheckedChanged;
			cBoxIAgree.VerticalOptions = LayoutOptions.Start;
			agreeStack.Children.Add(cBoxIAgree);

			var agreeLabel = new Xamarin.Forms.Label();
			agreeLabel.FontSize = Device.GetNamedSize(NamedSize.Micro, agreeLabel);
			agreeLabel.Style = (Style)FindStaticResource("microLabel");
			agreeLabel.Text = Translate("ORIAgreeMessage");
			agreeStack.Children.Add(agreeLabel);
			footerStack.Children.Add(agreeStack);

			ButtonStack = new StackLayout
			{
				IsVisible = false,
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
			var addContactTap = new TapGestureRecognizer();
			addContactTap.Tapped += AddContactClicked;
			AddNewContactStack.GestureRecognizers.Add(addContactTap);

			AddNewMetarialIcon = new Xamarin.Forms.Label { HeightRequest = 21 };
			AddNewMetarialIcon.Style = (Style)FindStaticResource("menuIcon");
			AddNewMetarialIcon.VerticalTextAlignment = TextAlignment.Center;
			AddNewContactStack.Children.Add(AddNewMetarialIcon);

			AddNewParentLabel = new Xamarin.Forms.Label();
			AddNewParentLabel.Style = (Style)FindStaticResource("gridHeader");
			AddNewParentLabel.FontAttributes = FontAttributes.Bold;
			AddNewParentLabel.TextColor = (Xamarin.Forms.Color)FindStaticResource("ixroliaKellyGreen");
			AddNewParentLabel.VerticalTextAlignment = TextAlignment.Center;
			AddNewParentLabel.Text = "Add Student";
			AddNewContactStack.Children.Add(AddNewParentLabel);
			ButtonStack.Children.Add(AddNewContactStack);

			DeleteNonResidentStack = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(10, 5, 10, 0)
			};
			var deleteTap = new TapGestureRecognizer();
			deleteTap.Tapped += DeleteNonResidentClicked;
			DeleteNonResidentStack.GestureRecognizers.Add(deleteTap);

			DeleteNewMetarialIcon = new Xamarin.Forms.Label { HeightRequest = 21 };
			DeleteNewMetarialIcon.Style = (Style)FindStaticResource("menuIcon");
			DeleteNewMetarialIcon.VerticalTextAlignment = TextAlignment.Center;
			DeleteNonResidentStack.Children.Add(DeleteNewMetarialIcon);

			DeleteNonResidentLabel = new Xamarin.Forms.Label();
			DeleteNonResidentLabel.Style = (Style)FindStaticResource("gridHeader");
			DeleteNonResidentLabel.FontAttributes = FontAttributes.Bold;
			DeleteNonResidentLabel.TextColor = Xamarin.Forms.Color.Red;
			DeleteNonResidentLabel.VerticalTextAlignment = TextAlignment.Center;
			DeleteNonResidentLabel.Text = Translate("Delete");
			DeleteNonResidentStack.Children.Add(DeleteNonResidentLabel);
			ButtonStack.Children.Add(DeleteNonResidentStack);

			FormNumberLabel = new Xamarin.Forms.Label { Margin = new Thickness(10, 5, 0, 0) };
			FormNumberLabel.Style = (Style)FindStaticResource("sectionHeaderLabel");
			FormNumberLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
			ButtonStack.Children.Add(FormNumberLabel);
			footerStack.Children.Add(ButtonStack);

			var navigationStack = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Margin = new Thickness(10, 0, 10, 5)
			};

			var previousStack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(10, 5, 0, 0)
			};
			var previousTap = new TapGestureRecognizer();
			previousTap.Tapped += PreviousButtonClicked;
			previousStack.GestureRecognizers.Add(previousTap);

			LeftMetarialIcon = new Xamarin.Forms.Label { HeightRequest = 28, Margin = new Thickness(0, 5, 0, 0) };
			LeftMetarialIcon.Style = (Style)FindStaticResource("MetarialIconBig");
			LeftMetarialIcon.HorizontalOptions = LayoutOptions.Center;
			LeftMetarialIcon.VerticalTextAlignment = TextAlignment.Center;
			previousStack.Children.Add(LeftMetarialIcon);

			LeftMaterialLabel = new Xamarin.Forms.Label { Margin = new Thickness(0, 3, 0, 0) };
			LeftMaterialLabel.Style = (Style)FindStaticResource("minorLabel");
			LeftMaterialLabel.HorizontalOptions = LayoutOptions.Center;
			LeftMaterialLabel.VerticalTextAlignment = TextAlignment.Center;
			LeftMaterialLabel.Text = Translate("Previous");
			previousStack.Children.Add(LeftMaterialLabel);
			navigationStack.Children.Add(previousStack);

			var returnListStack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.Center
			};
			var returnListTap = new TapGestureRecognizer();
			returnListTap.Tapped += ReturnToListClicked;
			returnListStack.GestureRecognizers.Add(returnListTap);

			ReturnListMetarialIcon = new Xamarin.Forms.Label { HeightRequest = 28, Margin = new Thickness(0, 5, 0, 0) };
			ReturnListMetarialIcon.Style = (Style)FindStaticResource("MetarialIconBig");
			ReturnListMetarialIcon.HorizontalOptions = LayoutOptions.Center;
			ReturnListMetarialIcon.VerticalTextAlignment = TextAlignment.Center;
			ReturnListMetarialIcon.TextColor = Xamarin.Forms.Color.Black;
			returnListStack.Children.Add(ReturnListMetarialIcon);

			ReturnListMaterialLabel = new Xamarin.Forms.Label { Margin = new Thickness(0, 3, 0, 0) };
			ReturnListMaterialLabel.Style = (Style)FindStaticResource("minorLabel");
			ReturnListMaterialLabel.HorizontalOptions = LayoutOptions.Center;
			ReturnListMaterialLabel.VerticalTextAlignment = TextAlignment.Center;
			ReturnListMaterialLabel.Text = "Return to List";
			returnListStack.Children.Add(ReturnListMaterialLabel);
			navigationStack.Children.Add(returnListStack);

			var nextStack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Center
			};
			var nextTap = new TapGestureRecognizer();
			nextTap.Tapped += NextButtonClicked;
			nextStack.GestureRecognizers.Add(nextTap);

			RightMetarialIcon = new Xamarin.Forms.Label { HeightRequest = 28, Margin = new Thickness(0, 5, 0, 0) };
			RightMetarialIcon.Style = (Style)FindStaticResource("MetarialIconBig");
			RightMetarialIcon.HorizontalOptions = LayoutOptions.Center;
			RightMetarialIcon.VerticalTextAlignment = TextAlignment.Center;
			nextStack.Children.Add(RightMetarialIcon);

			RightMaterialLabel = new Xamarin.Forms.Label { Margin = new Thickness(0, 3, 0, 0) };
			RightMaterialLabel.Style = (Style)FindStaticResource("minorLabel");
			RightMaterialLabel.HorizontalOptions = LayoutOptions.Center;
			RightMaterialLabel.VerticalTextAlignment = TextAlignment.Center;
			RightMaterialLabel.Text = Translate("Next");
			nextStack.Children.Add(RightMaterialLabel);
			navigationStack.Children.Add(nextStack);
			footerStack.Children.Add(navigationStack);
			FormGrid.Children.Add(footerStack);

			Content = FormGrid;
		}
	}
	
}//End of Namespace
