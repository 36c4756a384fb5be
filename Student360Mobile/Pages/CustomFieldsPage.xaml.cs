/*
 * Builds the check-in/check-out page in code as a six-row grid: header, date labels, a hidden time
 * picker, two radio buttons in group "Action", a scrolling list bound to "formData", and an action
 * bar.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Student360Mobile.Converters;
using Student360Mobile.ViewModels;

namespace Student360Mobile.Pages
{
    public partial class CheckInOutDetailPage : ContentPage
    {
        CheckInOutViewModel vm;
        Grid FormGrid, StudentHeaderGrid;
        RowDefinition RowHeader;
        Image HeaderImage;
        Label FormNameLabel, FormNameLabel1, FormNameLabel2, ExistingEntryLabel, AddAttachmentMetarialIcon, AddAttachmentMaterialLabel, SaveMetarialIcon, SaveMaterialLabel, CancelMetarialIcon, CancelMaterialLabel;
        StackLayout FormDataStack;
        TimePicker TimeValue;
        RadioButton radioCheckin, radioCheckout;

        /// <summary>
        /// Every binding here resolves against vm, which is also registered in the page's name
        /// scope as "vm".
        /// </summary>
        private void InitializeComponent()
        {
            vm = new CheckInOutViewModel();
            var nameScope = new NameScope();
            NameScope.SetNameScope(this, nameScope);
            ((INameScope)nameScope).RegisterName("vm", vm);

            Resources = new ResourceDictionary();
            Resources.Add("counter", new CharactersLeftConverter());
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            Visual = VisualMarker.Material;
            BindingContext = vm;

            FormGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            FormGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            FormGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            FormGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            FormGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            FormGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            FormGrid.RowDefinitions.Add(new RowDefinition { Height = 66 });
            FormGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            // Student header
            var headerStack = new StackLayout
            {
                Margin = new Thickness(0),
                Padding = new Thickness(3),
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(headerStack, 0);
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

            HeaderImage = new Image
            {
                Aspect = Aspect.Fill,
                WidthRequest = 35
            };
            Grid.SetRow(HeaderImage, 0);
            Grid.SetColumn(HeaderImage, 0);
            StudentHeaderGrid.Children.Add(HeaderImage);

            var headerTextStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetRow(headerTextStack, 0);
            Grid.SetColumn(headerTextStack, 1);

            FormNameLabel1 = new Label
            {
                Style = (Style)Application.Current.Resources["majorLabel"],
                Margin = new Thickness(10, 0, 0, 0)
            };
            headerTextStack.Children.Add(FormNameLabel1);

            FormNameLabel2 = new Label
            {
                Style = (Style)Application.Current.Resources["minorLabel"],
                Margin = new Thickness(10, 0, 0, 0)
            };
            headerTextStack.Children.Add(FormNameLabel2);

            StudentHeaderGrid.Children.Add(headerTextStack);
            headerStack.Children.Add(StudentHeaderGrid);

            FormNameLabel = new Label
            {
                Margin = new Thickness(0, 5, 0, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontFamily = (string)Application.Current.Resources["BoldFont"]
            };
            headerStack.Children.Add(FormNameLabel);
            FormGrid.Children.Add(headerStack);

            // Date and existing entry
            var dateStack = new StackLayout();
            Grid.SetRow(dateStack, 1);
            Grid.SetColumn(dateStack, 0);

            var dateLabel = new Label
            {
                Margin = new Thickness(3, 3, 0, 0),
                Style = (Style)Application.Current.Resources["majorLabel"],
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            dateLabel.SetBinding(Label.TextProperty, "TodaysDate");
            dateStack.Children.Add(dateLabel);

            ExistingEntryLabel = new Label
            {
                Margin = new Thickness(3, 3, 0, 0),
                Style = (Style)Application.Current.Resources["minorLabel"],
                TextColor = Color.Red,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            ExistingEntryLabel.SetBinding(Label.TextProperty, "TodaysDate");
            dateStack.Children.Add(ExistingEntryLabel);
            FormGrid.Children.Add(dateStack);

            // Hidden time picker
            TimeValue = new TimePicker
            {
                Format = "hh:mm tt",
                HeightRequest = 0,
                WidthRequest = 0
            };
            Grid.SetRow(TimeValue, 1);
            Grid.SetColumn(TimeValue, 0);
            TimeValue.Unfocused += TimeValue_Unfocused;
            TimeValue.IsVisible = false;
            FormGrid.Children.Add(TimeValue);

            // Check in option
            var checkinStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(checkinStack, 2);
            Grid.SetColumn(checkinStack, 0);

            radioCheckin = new RadioButton
            {
                IsChecked = true,
                VerticalOptions = LayoutOptions.Center,
                GroupName = "Action"
            };
            radioCheckin.CheckedChanged += Checkin_CheckedChanged;
            checkinStack.Children.Add(radioCheckin);

            checkinStack.Children.Add(new Label
            {
                Text = "Check In",
                Style = (Style)Application.Current.Resources["minorLabel"],
                VerticalTextAlignment = TextAlignment.Center
            });
            FormGrid.Children.Add(checkinStack);

            // Check out option
            var checkoutStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(checkoutStack, 3);
            Grid.SetColumn(checkoutStack, 0);

            radioCheckout = new RadioButton();
            radioCheckout.CheckedChanged += Checkout_CheckedChanged;
            radioCheckout.VerticalOptions = LayoutOptions.Center;
            radioCheckout.GroupName = "Action";
            radioCheckout.SetBinding(RadioButton.IsCheckedProperty, new Binding("CheckOut", BindingMode.TwoWay));
            checkoutStack.Children.Add(radioCheckout);

            checkoutStack.Children.Add(new Label
            {
                Text = "Check Out",
                Style = (Style)Application.Current.Resources["minorLabel"],
                VerticalTextAlignment = TextAlignment.Center
            });
            FormGrid.Children.Add(checkoutStack);

            // Form data
            var formDataScroll = new ScrollView();
            Grid.SetRow(formDataScroll, 4);
            Grid.SetColumn(formDataScroll, 0);

            FormDataStack = new StackLayout();
            FormDataStack.SetBinding(BindableLayout.ItemsSourceProperty, "formData");
            BindableLayout.SetItemTemplate(FormDataStack, new DataTemplate(new DetailTemplate { root = this }.LoadDataTemplate));
            formDataScroll.Content = FormDataStack;
            FormGrid.Children.Add(formDataScroll);

            // Action bar
            var actionBar = new StackLayout
            {
                BackgroundColor = Color.FromHex("#E8EAF6"),
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(actionBar, 5);
            Grid.SetColumn(actionBar, 0);

            var addAttachmentStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(3, 0, 0, 2)
            };
            var addAttachmentTap = new TapGestureRecognizer();
            addAttachmentTap.Tapped += AddAttachmentClicked;
            addAttachmentStack.GestureRecognizers.Add(addAttachmentTap);

            AddAttachmentMetarialIcon = new Label
            {
                HeightRequest = 33,
                Margin = new Thickness(0, 5, 0, 0),
                Style = (Style)Application.Current.Resources["MetarialIconBig"],
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            addAttachmentStack.Children.Add(AddAttachmentMetarialIcon);

            AddAttachmentMaterialLabel = new Label
            {
                Margin = new Thickness(0, 3, 0, 0),
                Style = (Style)Application.Current.Resources["minorLabel"],
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = (string)((IMarkupExtension)new TranslateExtension { Text = "AddAttachments" }).ProvideValue(null)
            };
            addAttachmentStack.Children.Add(AddAttachmentMaterialLabel);
            actionBar.Children.Add(addAttachmentStack);

            var saveStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            var saveTap = new TapGestureRecognizer();
            saveTap.Tapped += SaveButtonClicked;
            saveStack.GestureRecognizers.Add(saveTap);

            SaveMetarialIcon = new Label
            {
                HeightRequest = 33,
                Margin = new Thickness(0, 5, 0, 0),
                Style = (Style)Application.Current.Resources["MetarialIconBig"],
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black
            };
            saveStack.Children.Add(SaveMetarialIcon);

            SaveMaterialLabel = new Label
            {
                Margin = new Thickness(0, 3, 0, 0),
                Style = (Style)Application.Current.Resources["minorLabel"],
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = (string)((IMarkupExtension)new TranslateExtension { Text = "Save" }).ProvideValue(null)
            };
            saveStack.Children.Add(SaveMaterialLabel);
            actionBar.Children.Add(saveStack);

            var cancelStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(30, 0, 3, 0)
            };
            var cancelTap = new TapGestureRecognizer();
            cancelTap.Tapped += CancelButtonClicked;
            cancelStack.GestureRecognizers.Add(cancelTap);

            CancelMetarialIcon = new Label
            {
                HeightRequest = 33,
                Margin = new Thickness(0, 5, 0, 0),
                Style = (Style)Application.Current.Resources["MetarialIconBig"],
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            cancelStack.Children.Add(CancelMetarialIcon);

            CancelMaterialLabel = new Label
            {
                Margin = new Thickness(0, 3, 0, 0),
                Style = (Style)Application.Current.Resources["minorLabel"],
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = (string)((IMarkupExtension)new TranslateExtension { Text = "Cancel" }).ProvideValue(null)
            };
            cancelStack.Children.Add(CancelMaterialLabel);
            actionBar.Children.Add(cancelStack);

            FormGrid.Children.Add(actionBar);

            Content = FormGrid;
        }
    }
}
