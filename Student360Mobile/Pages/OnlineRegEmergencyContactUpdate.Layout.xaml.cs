/*
 * Builds the emergency contact update page in code and binds it to a new
 * OnlineRegEmergencyContactViewModel. The page is a five-row grid: a header with save, title and
 * start-over, then a contact picker with previous and next arrows that shares row 1 with a hidden
 * no-data message. Below that is a scrolling stack that draws each formData item with
 * LoadDataTemplate, and a footer holding the agreement checkbox, hidden add and delete actions,
 * and navigation.
 */
using System;
using System.Collections.Generic;
using Student360Mobile.ViewModels;
using Student360Mobile.Converters;
using Student360Mobile.Models;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnlineRegEmergencyContactUpdate : ContentPage
    {
        private OnlineRegEmergencyContactViewModel vm;
        private Grid FormGrid;
        private Label SaveMaterialIcon;
        private Label FormTitleLabel;
        private Label RefreshMaterialIcon;
        private StackLayout DataItemStack;
        private Label PreviousEmergencyCtMetarialIcon;
        private Picker DataItemPicker;
        private Label NextEmergencyCtMetarialIcon;
        private StackLayout NoDataStack;
        private Label NoData;
        private StackLayout FormDataStack;
        private CheckBox cBoxIAgree;
        private StackLayout ButtonStack;
        private StackLayout AddNewContactStack;
        private Label AddNewMetarialIcon;
        private Label AddNewParentLabel;
        private StackLayout DeleteEmergencyCtStack;
        private Label DeleteNewMetarialIcon;
        private Label DeleteEmergencyCtLabel;
        private Label FormNumberLabel;
        private Label LeftMetarialIcon;
        private Label LeftMaterialLabel;
        private Label ReturnListMetarialIcon;
        private Label ReturnListMaterialLabel;
        private Label RightMetarialIcon;
        private Label RightMaterialLabel;

        private void InitializeComponent()
        {
            vm = new OnlineRegEmergencyContactViewModel();

            Resources = new ResourceDictionary();
            Resources.Add("HideShow", new OnlineRegFieldsDisplayConverter());
            Resources.Add("EnableMe", new OnlineRegFieldsEnableConverter());
            Resources.Add("BoolReverse", new BoolReverseConverter());
            Resources.Add("DisabledColor", new BoolToDisabledItemColor());

            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);
            Visual = VisualMarker.Material;
            BindingContext = vm;

            FormGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            FormGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(55) });
            FormGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            FormGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            FormGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            FormGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            FormGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            // Header: save, title, start over
            var headerStack = new StackLayout
            {
                Margin = new Thickness(0),
                Padding = new Thickness(3),
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = (Color)StaticResource("ixroliaBlue"),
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
            AddTapHandler(saveStack, SaveFormClicked);
            SaveMaterialIcon = new Label
            {
                HeightRequest = 20,
                Style = (Style)StaticResource("menuIcon"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.White
            };
            saveStack.Children.Add(SaveMaterialIcon);
            var saveLabel = new Label
            {
                Margin = new Thickness(0, 1, 0, 1),
                Style = (Style)StaticResource("minorLabel"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = Translate("Save"),
                TextColor = Color.White
            };
            saveStack.Children.Add(saveLabel);
            headerStack.Children.Add(saveStack);

            var titleStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(20, 0, 20, 0),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            FormTitleLabel = new Label
            {
                FontFamily = (string)StaticResource("MediumFont"),
                LineBreakMode = LineBreakMode.WordWrap,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            titleStack.Children.Add(FormTitleLabel);
            headerStack.Children.Add(titleStack);

            var resetStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(10, 4, 10, 4)
            };
            AddTapHandler(resetStack, ResetButton_Tapped);
            RefreshMaterialIcon = new Label
            {
                HeightRequest = 20,
                Style = (Style)StaticResource("menuIcon"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.White
            };
            resetStack.Children.Add(RefreshMaterialIcon);
            var startOverLabel = new Label
            {
                Margin = new Thickness(0, 1, 0, 1),
                Style = (Style)StaticResource("minorLabel"),
                HorizontalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.NoWrap,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "Start Over",
                TextColor = Color.White
            };
            resetStack.Children.Add(startOverLabel);
            headerStack.Children.Add(resetStack);
            FormGrid.Children.Add(headerStack);

            // Contact selector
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
            AddTapHandler(previousItemStack, PreviousDataItemButtonClicked);
            PreviousEmergencyCtMetarialIcon = new Label
            {
                HeightRequest = 20,
                Margin = new Thickness(0, 5, 0, 0),
                Style = (Style)StaticResource("menuIcon"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            previousItemStack.Children.Add(PreviousEmergencyCtMetarialIcon);
            DataItemStack.Children.Add(previousItemStack);

            DataItemPicker = new Picker
            {
                Margin = new Thickness(3, 3, 0, 3),
                Title = "",
                Style = (Style)StaticResource("minorPicker"),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 180,
                ItemDisplayBinding = new Binding("CodeDescription")
            };
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Picker.SetUpdateMode(DataItemPicker, Xamarin.Forms.PlatformConfiguration.iOSSpecific.UpdateMode.WhenFinished);
            DataItemPicker.SelectedIndexChanged += DataItemPicker_SelectedIndexChanged;
            DataItemStack.Children.Add(DataItemPicker);

            var nextItemStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5, 5, 10, 0)
            };
            AddTapHandler(nextItemStack, NextDataItemButtonClicked);
            NextEmergencyCtMetarialIcon = new Label
            {
                HeightRequest = 20,
                Margin = new Thickness(0, 5, 0, 0),
                Style = (Style)StaticResource("menuIcon"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            nextItemStack.Children.Add(NextEmergencyCtMetarialIcon);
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
            NoData = new Label
            {
                Margin = new Thickness(3, 13, 0, 3),
                Text = Translate("OREmerNoData"),
                Style = (Style)StaticResource("minorLabel"),
                VerticalOptions = LayoutOptions.Center
            };
            NoDataStack.Children.Add(NoData);
            FormGrid.Children.Add(NoDataStack);

            // Form fields
            var formScroll = new ScrollView();
            Grid.SetRow(formScroll, 2);
            Grid.SetColumn(formScroll, 0);
            FormDataStack = new StackLayout();
            FormDataStack.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("formData"));
            BindableLayout.SetItemTemplate(FormDataStack, new DataTemplate(LoadDataTemplate));
            formScroll.Content = FormDataStack;
            FormGrid.Children.Add(formScroll);

            // Footer: agreement, actions and navigation
            var footerStack = new StackLayout
            {
                BackgroundColor = Color.FromRgb(232, 234, 246)
            };
            Grid.SetRow(footerStack, 3);
            Grid.SetColumn(footerStack, 0);

            var agreeStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 2, 0, 0)
            };
            cBoxIAgree = new CheckBox
            {
                HeightRequest = 22,
                VerticalOptions = LayoutOptions.Start
            };
            cBoxIAgree.CheckedChanged += CheckBox_CheckedChanged;
            agreeStack.Children.Add(cBoxIAgree);
            var agreeLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                Style = (Style)StaticResource("microLabel"),
                Text = Translate("ORIAgreeMessage")
            };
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
            AddTapHandler(AddNewContactStack, AddContactClicked);
            AddNewMetarialIcon = new Label
            {
                HeightRequest = 21,
                Style = (Style)StaticResource("menuIcon"),
                VerticalTextAlignment = TextAlignment.Center
            };
            AddNewContactStack.Children.Add(AddNewMetarialIcon);
            AddNewParentLabel = new Label
            {
                Style = (Style)StaticResource("gridHeader"),
                FontAttributes = FontAttributes.Bold,
                TextColor = (Color)StaticResource("ixroliaKellyGreen"),
                VerticalTextAlignment = TextAlignment.Center,
                Text = "Add Student"
            };
            AddNewContactStack.Children.Add(AddNewParentLabel);
            ButtonStack.Children.Add(AddNewContactStack);

            DeleteEmergencyCtStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(10, 5, 10, 0)
            };
            AddTapHandler(DeleteEmergencyCtStack, DeleteEmergencyContactClicked);
            DeleteNewMetarialIcon = new Label
            {
                HeightRequest = 21,
                Style = (Style)StaticResource("menuIcon"),
                VerticalTextAlignment = TextAlignment.Center
            };
            DeleteEmergencyCtStack.Children.Add(DeleteNewMetarialIcon);
            DeleteEmergencyCtLabel = new Label
            {
                Style = (Style)StaticResource("gridHeader"),
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Red,
                VerticalTextAlignment = TextAlignment.Center,
                Text = Translate("Delete")
            };
            DeleteEmergencyCtStack.Children.Add(DeleteEmergencyCtLabel);
            ButtonStack.Children.Add(DeleteEmergencyCtStack);

            FormNumberLabel = new Label
            {
                Margin = new Thickness(10, 5, 0, 0),
                Style = (Style)StaticResource("sectionHeaderLabel"),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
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
            AddTapHandler(previousStack, PreviousButtonClicked);
            LeftMetarialIcon = new Label
            {
                HeightRequest = 28,
                Margin = new Thickness(0, 5, 0, 0),
                Style = (Style)StaticResource("MetarialIconBig"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            previousStack.Children.Add(LeftMetarialIcon);
            LeftMaterialLabel = new Label
            {
                Margin = new Thickness(0, 3, 0, 0),
                Style = (Style)StaticResource("minorLabel"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = Translate("Previous")
            };
            previousStack.Children.Add(LeftMaterialLabel);
            navigationStack.Children.Add(previousStack);

            var returnStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            AddTapHandler(returnStack, ReturnToListClicked);
            ReturnListMetarialIcon = new Label
            {
                HeightRequest = 28,
                Margin = new Thickness(0, 5, 0, 0),
                Style = (Style)StaticResource("MetarialIconBig"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black
            };
            returnStack.Children.Add(ReturnListMetarialIcon);
            ReturnListMaterialLabel = new Label
            {
                Margin = new Thickness(0, 3, 0, 0),
                Style = (Style)StaticResource("minorLabel"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "Return to List"
            };
            returnStack.Children.Add(ReturnListMaterialLabel);
            navigationStack.Children.Add(returnStack);

            var nextStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            AddTapHandler(nextStack, NextButtonClicked);
            RightMetarialIcon = new Label
            {
                HeightRequest = 28,
                Margin = new Thickness(0, 5, 0, 0),
                Style = (Style)StaticResource("MetarialIconBig"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            nextStack.Children.Add(RightMetarialIcon);
            RightMaterialLabel = new Label
            {
                Margin = new Thickness(0, 3, 0, 0),
                Style = (Style)StaticResource("minorLabel"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = Translate("Next")
            };
            nextStack.Children.Add(RightMaterialLabel);
            navigationStack.Children.Add(nextStack);

            footerStack.Children.Add(navigationStack);
            FormGrid.Children.Add(footerStack);

            Content = FormGrid;
        }

        private static object StaticResource(string key)
        {
            return Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            // Passes a null service provider, so the translation depends only on the key.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static void AddTapHandler(View view, EventHandler handler)
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += handler;
            view.GestureRecognizers.Add(tap);
        }
    }
}
