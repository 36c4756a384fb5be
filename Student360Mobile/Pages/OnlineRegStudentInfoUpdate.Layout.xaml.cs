/*
 * Builds the student-info update page in code as a four-row grid. The rows hold a header with
 * save, title and start-over, then a student selector with previous and next arrows. Below them
 * are a scrolling list of form items bound to the view model's formData and a footer with
 * agreement, add/delete actions and navigation. The view model is created and set as binding
 * context before any control, so the bindings resolve against it.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Student360Mobile.ViewModels;
using Student360Mobile.Converters;
using System.Numerics;
using Student360Mobile.CustomControls;
using Acr.UserDialogs;
using Xamarin.Essentials;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.PlatformConfiguration;
using Application = Xamarin.Forms.Application;
using Picker = Xamarin.Forms.Picker;
using ScrollView = Xamarin.Forms.ScrollView;


namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnlineRegStudentInfoUpdate : ContentPage
    {
        /// <summary>
        /// Replaced by a new instance when SaveData reloads, and the page's BindingContext is reset
        /// to match.
        /// </summary>
        private OnlineRegStudentInfoViewModel vm;
        private Grid FormGrid;
        private Label SaveMaterialIcon;
        private Label FormTitleLabel;
        private Label RefreshMaterialIcon;
        private Label PreviousStudentMetarialIcon;
        private Picker DataItemPicker;
        private Label NextStudentMetarialIcon;
        private StackLayout FormDataStack;
        private CheckBox cBoxIAgree;
        private StackLayout ButtonStack;
        private StackLayout AddNewContactStack;
        private Label AddNewMetarialIcon;
        private Label AddNewParentLabel;
        private StackLayout DeleteStudentStack;
        private Label DeleteNewMetarialIcon;
        private Label DeleteParentLabel;
        private Label FormNumberLabel;
        private Label LeftMetarialIcon;
        private Label LeftMaterialLabel;
        private Label ReturnListMetarialIcon;
        private Label ReturnListMaterialLabel;
        private Label RightMetarialIcon;
        private Label RightMaterialLabel;

        private void InitializeComponent()
        {
            vm = new OnlineRegStudentInfoViewModel();

            Resources = new ResourceDictionary
            {
                { "HideShow", new OnlineRegFieldsDisplayConverter() },
                { "EnableMe", new OnlineRegFieldsEnableConverter() },
                { "BoolReverse", new BoolReverseConverter() },
                { "DisabledColor", new BoolToDisabledItemColor() },
                { "V10", new ShowIfV10Converter() }
            };

            On<iOS>().SetUseSafeArea(true);
            Visual = VisualMarker.Material;
            BindingContext = vm;

            FormGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(55) },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            // Header: save, title and start over
            SaveMaterialIcon = new Label
            {
                Style = StaticResource<Style>("menuIcon"),
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.White
            };
            var saveLabel = new Label
            {
                Style = StaticResource<Style>("minorLabel"),
                Margin = new Thickness(0, 1, 0, 1),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = Translate("Save"),
                TextColor = Color.White
            };
            var saveStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(10, 4, 10, 4),
                Children = { SaveMaterialIcon, saveLabel }
            };
            AddTapHandler(saveStack, SaveFormClicked);

            FormTitleLabel = new Label
            {
                FontFamily = StaticResource<string>("MediumFont"),
                LineBreakMode = LineBreakMode.WordWrap,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            var titleStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(20, 0, 20, 0),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = { FormTitleLabel }
            };

            RefreshMaterialIcon = new Label
            {
                Style = StaticResource<Style>("menuIcon"),
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.White
            };
            var startOverLabel = new Label
            {
                Style = StaticResource<Style>("minorLabel"),
                Margin = new Thickness(0, 1, 0, 1),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "Start Over",
                LineBreakMode = LineBreakMode.NoWrap,
                TextColor = Color.White
            };
            var resetStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(10, 4, 10, 4),
                Children = { RefreshMaterialIcon, startOverLabel }
            };
            AddTapHandler(resetStack, ResetButton_Tapped);

            var headerStack = new StackLayout
            {
                Margin = new Thickness(0),
                Padding = new Thickness(3),
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = StaticResource<Color>("ixroliaBlue"),
                HorizontalOptions = LayoutOptions.Fill,
                Children = { saveStack, titleStack, resetStack }
            };
            FormGrid.Children.Add(headerStack, 0, 0);

            // Student selection
            PreviousStudentMetarialIcon = new Label
            {
                Style = StaticResource<Style>("menuIcon"),
                HeightRequest = 20,
                Margin = new Thickness(0, 5, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            var previousItemStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(10, 5, 5, 0),
                Children = { PreviousStudentMetarialIcon }
            };
            AddTapHandler(previousItemStack, PreviousDataItemButtonClicked);

            DataItemPicker = new Picker
            {
                Style = StaticResource<Style>("majorPicker"),
                Margin = new Thickness(3, 3, 0, 3),
                Title = "",
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 260,
                ItemDisplayBinding = new Binding("CodeDescription")
            };
            DataItemPicker.On<iOS>().SetUpdateMode(UpdateMode.WhenFinished);
            DataItemPicker.SelectedIndexChanged += DataItemPicker_SelectedIndexChanged;

            NextStudentMetarialIcon = new Label
            {
                Style = StaticResource<Style>("menuIcon"),
                HeightRequest = 20,
                Margin = new Thickness(0, 5, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            var nextItemStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5, 5, 10, 0),
                Children = { NextStudentMetarialIcon }
            };
            AddTapHandler(nextItemStack, NextDataItemButtonClicked);

            var selectionStack = new StackLayout
            {
                Margin = new Thickness(0),
                Padding = new Thickness(3),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children = { previousItemStack, DataItemPicker, nextItemStack }
            };
            FormGrid.Children.Add(selectionStack, 0, 1);

            // Form fields
            FormDataStack = new StackLayout();
            FormDataStack.SetBinding(BindableLayout.ItemsSourceProperty, "formData");
            var formDataScroll = new ScrollView { Content = FormDataStack };
            var formDataItemLoader = new FormDataItemTemplate { root = this };
            var formDataItemTemplate = new DataTemplate(formDataItemLoader.LoadDataTemplate);
            formDataItemLoader.parentValues = new object[] { formDataItemTemplate, FormDataStack, formDataScroll, FormGrid, this };
            BindableLayout.SetItemTemplate(FormDataStack, formDataItemTemplate);
            FormGrid.Children.Add(formDataScroll, 0, 2);

            // Footer: agreement, actions and navigation
            cBoxIAgree = new CheckBox
            {
                HeightRequest = 22,
                VerticalOptions = LayoutOptions.Start
            };
            cBoxIAgree.CheckedChanged += IAgreeCheckBox_CheckedChanged;
            var agreeLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                Style = StaticResource<Style>("microLabel"),
                Text = Translate("ORIAgreeMessage")
            };
            var agreeStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 2, 0, 0),
                Children = { cBoxIAgree, agreeLabel }
            };

            AddNewMetarialIcon = new Label
            {
                Style = StaticResource<Style>("menuIcon"),
                HeightRequest = 21,
                VerticalTextAlignment = TextAlignment.Center
            };
            AddNewParentLabel = new Label
            {
                Style = StaticResource<Style>("gridHeader"),
                FontAttributes = FontAttributes.Bold,
                TextColor = StaticResource<Color>("ixroliaKellyGreen"),
                VerticalTextAlignment = TextAlignment.Center,
                Text = "Add Student"
            };
            AddNewContactStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(10, 5, 10, 0),
                Children = { AddNewMetarialIcon, AddNewParentLabel }
            };
            AddTapHandler(AddNewContactStack, AddContactClicked);

            DeleteNewMetarialIcon = new Label
            {
                Style = StaticResource<Style>("menuIcon"),
                HeightRequest = 21,
                VerticalTextAlignment = TextAlignment.Center
            };
            DeleteParentLabel = new Label
            {
                Style = StaticResource<Style>("gridHeader"),
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Red,
                VerticalTextAlignment = TextAlignment.Center,
                Text = Translate("Delete")
            };
            DeleteStudentStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(10, 5, 10, 0),
                Children = { DeleteNewMetarialIcon, DeleteParentLabel }
            };
            AddTapHandler(DeleteStudentStack, DeleteStudentClicked);

            FormNumberLabel = new Label
            {
                Margin = new Thickness(10, 5, 0, 0),
                Style = StaticResource<Style>("sectionHeaderLabel"),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            ButtonStack = new StackLayout
            {
                IsVisible = false,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(10, 0, 10, 4),
                Children = { AddNewContactStack, DeleteStudentStack, FormNumberLabel }
            };

            LeftMetarialIcon = new Label
            {
                Style = StaticResource<Style>("MetarialIconBig"),
                HeightRequest = 28,
                Margin = new Thickness(0, 5, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            LeftMaterialLabel = new Label
            {
                Style = StaticResource<Style>("minorLabel"),
                Margin = new Thickness(0, 3, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = Translate("Previous")
            };
            var previousStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(10, 5, 0, 0),
                Children = { LeftMetarialIcon, LeftMaterialLabel }
            };
            AddTapHandler(previousStack, PreviousButtonClicked);

            ReturnListMetarialIcon = new Label
            {
                Style = StaticResource<Style>("MetarialIconBig"),
                HeightRequest = 28,
                Margin = new Thickness(0, 5, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black
            };
            ReturnListMaterialLabel = new Label
            {
                Style = StaticResource<Style>("minorLabel"),
                Margin = new Thickness(0, 3, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "Return to List"
            };
            var returnListStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Children = { ReturnListMetarialIcon, ReturnListMaterialLabel }
            };
            AddTapHandler(returnListStack, ReturnToListClicked);

            RightMetarialIcon = new Label
            {
                Style = StaticResource<Style>("MetarialIconBig"),
                HeightRequest = 28,
                Margin = new Thickness(0, 5, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            RightMaterialLabel = new Label
            {
                Style = StaticResource<Style>("minorLabel"),
                Margin = new Thickness(0, 3, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = Translate("Next")
            };
            var nextStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Children = { RightMetarialIcon, RightMaterialLabel }
            };
            AddTapHandler(nextStack, NextButtonClicked);

            var navigationStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(10, 0, 10, 5),
                Children = { previousStack, returnListStack, nextStack }
            };

            var footerStack = new StackLayout
            {
                BackgroundColor = Color.FromHex("#E8EAF6"),
                Children = { agreeStack, ButtonStack, navigationStack }
            };
            FormGrid.Children.Add(footerStack, 0, 3);

            Content = FormGrid;
        }

        /// <summary>
        /// Reads an application-level resource; a missing key throws, and so does a value of
        /// another type.
        /// </summary>
        private static T StaticResource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            // The extension is called with a null service provider, and a non-string result gives
            // null.
            return ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null) as string;
        }

        private static void AddTapHandler(View view, EventHandler handler)
        {
            var tapGesture = new TapGestureRecognizer();
            // Every call adds another recognizer, so registering twice runs the handler twice per
            // tap.
            tapGesture.Tapped += handler;
            view.GestureRecognizers.Add(tapGesture);
        }
    }
}
