/*
 * Builds the referral page in code as a five-row grid: header bar, referral header, scrolling
 * form, web-app note, and a Save/Submit/Cancel bar that starts hidden. The view model is
 * registered as vm and set as the binding context.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Student360Mobile.CustomControls;
using Student360Mobile.Models;
using Student360Mobile.Converters;
using Student360Mobile.ViewModels;

namespace Student360Mobile.Pages
{
    public partial class BehaviorReferralDetailPage : ContentPage
    {
        BehaviorReferralDetailViewModel vm;
        Grid FormGrid;
        StackLayout HeaderStack, FormDataStack, SaveStack, SubmitStack, CancelStack;
        Label BackMetarialIcon, TitleLabel, EditLabel, Complexlabel, SaveMetarialIcon, SaveMaterialLabel, SubmitMetarialIcon, SubmitMaterialLabel, CancelMetarialIcon, CancelMaterialLabel;
        DatePicker DateValue;
        TimePicker TimeValue;
        UnderlineableLabel ShowAdminCommentsLabel;

        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();
            Resources.Add("IsEmpty", new StringNullOrEmptyBoolConverter());
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            Visual = VisualMarker.Material;

            vm = new BehaviorReferralDetailViewModel();
            var nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("vm", vm);
            BindingContext = vm;

            FormGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
            FormGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(55) });
            FormGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            FormGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            FormGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            FormGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });
            FormGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            // Header bar
            var headerBar = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = (Color)Application.Current.Resources["ixroliaBlue"]
            };
            Grid.SetRow(headerBar, 0);
            Grid.SetColumn(headerBar, 0);

            BackMetarialIcon = new Label
            {
                HeightRequest = 27,
                FontSize = 27,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                Margin = new Thickness(5, 0, 10, 0),
                Style = (Style)Application.Current.Resources["menuIcon"],
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            var backTap = new TapGestureRecognizer();
            backTap.Tapped += BackButtonTapped;
            BackMetarialIcon.GestureRecognizers.Add(backTap);
            headerBar.Children.Add(BackMetarialIcon);

            TitleLabel = new Label
            {
                Style = (Style)Application.Current.Resources["majorLabel"],
                Margin = new Thickness(5, 0, 0, 0),
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            headerBar.Children.Add(TitleLabel);

            EditLabel = new Label
            {
                IsVisible = false,
                Text = "Edit",
                HorizontalOptions = LayoutOptions.End,
                TextColor = Color.White,
                Style = (Style)Application.Current.Resources["majorLabel"],
                Margin = new Thickness(5, 0, 5, 0),
                VerticalOptions = LayoutOptions.Center
            };
            var editTap = new TapGestureRecognizer();
            editTap.Tapped += EditButton_Tapped;
            EditLabel.GestureRecognizers.Add(editTap);
            headerBar.Children.Add(EditLabel);

            FormGrid.Children.Add(headerBar);

            // Referral header
            HeaderStack = new StackLayout
            {
                Margin = new Thickness(0),
                Padding = new Thickness(3),
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(HeaderStack, 1);
            Grid.SetColumn(HeaderStack, 0);
            FormGrid.Children.Add(HeaderStack);

            // Form data
            var formScroll = new ScrollView { Margin = new Thickness(5, 0, 0, 0) };
            Grid.SetRow(formScroll, 2);
            Grid.SetColumn(formScroll, 0);

            var formContent = new StackLayout();

            DateValue = new DatePicker
            {
                HeightRequest = 0,
                MaximumDate = new DateTime(2030, 12, 31),
                MinimumDate = new DateTime(2018, 1, 1),
                WidthRequest = 0
            };
            DateValue.Unfocused += DateValue_Unfocused;
            formContent.Children.Add(DateValue);

            TimeValue = new TimePicker
            {
                HeightRequest = 0,
                WidthRequest = 0
            };
            TimeValue.Unfocused += TimeValue_Unfocused;
            formContent.Children.Add(TimeValue);

            FormDataStack = new StackLayout();
            FormDataStack.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("formData"));
            BindableLayout.SetItemTemplate(FormDataStack, new DataTemplate(new DetailFormTemplate { root = this }.LoadDataTemplate));
            formContent.Children.Add(FormDataStack);

            ShowAdminCommentsLabel = new UnderlineableLabel
            {
                Text = "Show Administrative Comments",
                TextColor = Color.Blue
            };
            ShowAdminCommentsLabel.SetValue(UnderlineableLabel.UnderlinedProperty, true);
            var showAdminCommentTap = new TapGestureRecognizer();
            showAdminCommentTap.Tapped += ShowAdminComment_Tapped;
            ShowAdminCommentsLabel.GestureRecognizers.Add(showAdminCommentTap);
            formContent.Children.Add(ShowAdminCommentsLabel);

            formScroll.Content = formContent;
            FormGrid.Children.Add(formScroll);

            // Web app note
            Complexlabel = new Label
            {
                Margin = new Thickness(2, 0, 0, 0),
                Text = "For more complex entry, please use the web app",
                Style = (Style)Application.Current.Resources["minorLabel"],
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = new Color(1, 1, 0.6, 1)
            };
            Grid.SetRow(Complexlabel, 3);
            Grid.SetColumn(Complexlabel, 0);
            FormGrid.Children.Add(Complexlabel);

            // Action bar
            var actionBar = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = (Color)Application.Current.Resources["ixroliaBlue"]
            };
            Grid.SetRow(actionBar, 4);
            Grid.SetColumn(actionBar, 0);

            SaveStack = new StackLayout
            {
                IsVisible = false,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(15, 0, 10, 2)
            };
            var saveTap = new TapGestureRecognizer();
            saveTap.Tapped += SaveClicked;
            SaveStack.GestureRecognizers.Add(saveTap);
            SaveMetarialIcon = new Label
            {
                HeightRequest = 28,
                Margin = new Thickness(0, 5, 0, 0),
                Style = (Style)Application.Current.Resources["MetarialIconBig"],
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.White
            };
            SaveStack.Children.Add(SaveMetarialIcon);
            SaveMaterialLabel = new Label
            {
                Margin = new Thickness(0, 3, 0, 0),
                Style = (Style)Application.Current.Resources["minorLabel"],
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "Save",
                TextColor = Color.White
            };
            SaveStack.Children.Add(SaveMaterialLabel);
            actionBar.Children.Add(SaveStack);

            SubmitStack = new StackLayout
            {
                IsVisible = false,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(15, 0, 10, 2)
            };
            var submitTap = new TapGestureRecognizer();
            submitTap.Tapped += SubmitClicked;
            SubmitStack.GestureRecognizers.Add(submitTap);
            SubmitMetarialIcon = new Label
            {
                HeightRequest = 28,
                Margin = new Thickness(0, 5, 0, 0),
                Style = (Style)Application.Current.Resources["MetarialIconBig"],
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.White
            };
            SubmitStack.Children.Add(SubmitMetarialIcon);
            SubmitMaterialLabel = new Label
            {
                Margin = new Thickness(0, 3, 0, 0),
                Style = (Style)Application.Current.Resources["minorLabel"],
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "Submit",
                TextColor = Color.White
            };
            SubmitStack.Children.Add(SubmitMaterialLabel);
            actionBar.Children.Add(SubmitStack);

            CancelStack = new StackLayout
            {
                IsVisible = false,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(15, 0, 10, 2)
            };
            var cancelTap = new TapGestureRecognizer();
            cancelTap.Tapped += CancelClicked;
            CancelStack.GestureRecognizers.Add(cancelTap);
            CancelMetarialIcon = new Label
            {
                HeightRequest = 28,
                Margin = new Thickness(0, 5, 0, 0),
                Style = (Style)Application.Current.Resources["MetarialIconBig"],
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.White
            };
            CancelStack.Children.Add(CancelMetarialIcon);
            CancelMaterialLabel = new Label
            {
                Margin = new Thickness(0, 3, 0, 0),
                Style = (Style)Application.Current.Resources["minorLabel"],
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "Cancel",
                TextColor = Color.White
            };
            CancelStack.Children.Add(CancelMaterialLabel);
            actionBar.Children.Add(CancelStack);

            FormGrid.Children.Add(actionBar);

            Content = FormGrid;
        }
    }
}
