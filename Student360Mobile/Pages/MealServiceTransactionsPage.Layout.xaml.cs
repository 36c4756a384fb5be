/*
 * Builds the meal service list page in code: a header slot, a meal PIN row, and an area with
 * deposit, charge and balance totals, a hidden online payment button, a hidden no-data label, a
 * hidden list header and the transaction list. The loading code fills and toggles the controls
 * kept in fields. TransactionTemplateLoader fetches converters from Resources by these keys.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System.Runtime.CompilerServices;
using Xamarin.Essentials;
using Student360Mobile.Services;
using Student360Mobile.Helpers;

using Student360Mobile.Converters;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Acr.UserDialogs;

using Student360Mobile;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MealServiceTransactionsPage : ContentPage
    {
        private Grid PageGrid;
        private StackLayout HeaderStack;
        private StackLayout LunchPinStack;
        private Label MealPinValue;
        private Label MealPinMetarialIcon;
        private Label DepositLabel;
        private Label ChargeLabel;
        private Grid BalanceGrid;
        private Label BalanceLabel;
        private Button OnlinePaymentButton;
        private Label NoDataLabel;
        private Grid ListViewHeaderGrid;
        private ListView TransactionsListView;

        private void InitializeComponent()
        {
            var hideIfOverdrawn = new ValueConverterGroup();
            hideIfOverdrawn.Add(new NegativeToOverdrawnStringConverter());
            hideIfOverdrawn.Add(new StringNullOrEmptyBoolConverter());

            Resources = new ResourceDictionary
            {
                { "Weekday", new DateToWeekdayConverter() },
                { "NumberColor", new ZerosShouldBeGrayConverter() },
                { "BalanceBackgroundColor", new NegativeShouldBeYellowConverter() },
                { "NegativeIsOverdrawn", new NegativeToOverdrawnStringConverter() },
                { "StringNull", new StringNullOrEmptyBoolConverter() },
                { "HideIfOverdrawn", hideIfOverdrawn },
                { "AbsoluteValue", new NegativeToPositiveConverter() }
            };

            Title = i18n.Translate("MealService");
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);
            Visual = VisualMarker.Material;

            double smallFontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));

            Grid CreateSummaryGrid()
            {
                var grid = new Grid { WidthRequest = 180 };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                return grid;
            }

            PageGrid = new Grid();
            PageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            PageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            PageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Header
            HeaderStack = new StackLayout();
            Grid.SetRow(HeaderStack, 0);
            PageGrid.Children.Add(HeaderStack);

            // Meal PIN
            LunchPinStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(LunchPinStack, 1);

            var mealPinLabel = new Label
            {
                Margin = new Thickness(8, 4, 0, 4),
                Style = (Style)Application.Current.Resources["minorLabel"],
                Text = "Meal PIN",
                VerticalTextAlignment = TextAlignment.Center
            };
            LunchPinStack.Children.Add(mealPinLabel);

            MealPinValue = new Label
            {
                Margin = new Thickness(5, 0, 0, 0),
                Style = (Style)Application.Current.Resources["minorLabel"],
                VerticalTextAlignment = TextAlignment.Center
            };
            LunchPinStack.Children.Add(MealPinValue);

            MealPinMetarialIcon = new Label
            {
                Margin = new Thickness(10, 0, 0, 0),
                Style = (Style)Application.Current.Resources["menuIcon"],
                VerticalTextAlignment = TextAlignment.Center
            };
            var pinIconGesture = new TapGestureRecognizer();
            pinIconGesture.Tapped += TapGestureRecognizer_Tapped;
            MealPinMetarialIcon.GestureRecognizers.Add(pinIconGesture);
            LunchPinStack.Children.Add(MealPinMetarialIcon);

            PageGrid.Children.Add(LunchPinStack);

            // Account summary
            var contentStack = new StackLayout();
            Grid.SetRow(contentStack, 2);

            var accountStack = new StackLayout
            {
                Margin = new Thickness(0, 0, 10, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };

            var summaryStack = new StackLayout
            {
                Margin = new Thickness(8, 0, 0, 0),
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.Start,
                Spacing = 0
            };

            var depositsGrid = CreateSummaryGrid();
            depositsGrid.Children.Add(new Label { FontSize = smallFontSize, Text = i18n.Translate("Deposits") }, 0, 0);
            DepositLabel = new Label { FontSize = smallFontSize, HorizontalTextAlignment = TextAlignment.End };
            depositsGrid.Children.Add(DepositLabel, 1, 0);
            summaryStack.Children.Add(depositsGrid);

            var chargesGrid = CreateSummaryGrid();
            chargesGrid.Children.Add(new Label { FontSize = smallFontSize, Text = i18n.Translate("Charges") }, 0, 0);
            ChargeLabel = new Label { FontSize = smallFontSize, HorizontalTextAlignment = TextAlignment.End };
            chargesGrid.Children.Add(ChargeLabel, 1, 0);
            summaryStack.Children.Add(chargesGrid);

            var separatorGrid = CreateSummaryGrid();
            var separator = new BoxView { Style = (Style)Application.Current.Resources["separator"] };
            separatorGrid.Children.Add(separator, 0, 2, 0, 1);
            summaryStack.Children.Add(separatorGrid);

            BalanceGrid = CreateSummaryGrid();
            BalanceGrid.Children.Add(new Label { FontAttributes = FontAttributes.Bold, FontSize = smallFontSize, Text = i18n.Translate("Balance") }, 0, 0);
            BalanceLabel = new Label { FontAttributes = FontAttributes.Bold, FontSize = smallFontSize, HorizontalTextAlignment = TextAlignment.End };
            BalanceGrid.Children.Add(BalanceLabel, 1, 0);
            summaryStack.Children.Add(BalanceGrid);

            accountStack.Children.Add(summaryStack);

            var paymentStack = new StackLayout
            {
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            OnlinePaymentButton = new Button
            {
                HorizontalOptions = LayoutOptions.End,
                IsVisible = false,
                Text = i18n.Translate("OnlinePayment")
            };
            OnlinePaymentButton.Clicked += OnlinePaymentButton_Clicked;
            paymentStack.Children.Add(OnlinePaymentButton);
            accountStack.Children.Add(paymentStack);

            contentStack.Children.Add(accountStack);

            NoDataLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = false
            };
            contentStack.Children.Add(NoDataLabel);

            // Transaction list header
            ListViewHeaderGrid = new Grid
            {
                Margin = new Thickness(5),
                IsVisible = false
            };
            ListViewHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            ListViewHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
            ListViewHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
            ListViewHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
            ListViewHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            ListViewHeaderGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var dateHeader = new Label
            {
                Style = (Style)Application.Current.Resources["smallListViewHeader"],
                Text = i18n.Translate("Date")
            };
            Grid.SetColumn(dateHeader, 0);
            ListViewHeaderGrid.Children.Add(dateHeader);

            var purchasesHeader = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                Style = (Style)Application.Current.Resources["smallListViewHeader"],
                Text = i18n.Translate("Purchases")
            };
            Grid.SetColumn(purchasesHeader, 1);
            ListViewHeaderGrid.Children.Add(purchasesHeader);

            var depositsHeader = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                Style = (Style)Application.Current.Resources["smallListViewHeader"],
                Text = i18n.Translate("Deposits")
            };
            Grid.SetColumn(depositsHeader, 2);
            ListViewHeaderGrid.Children.Add(depositsHeader);

            var balanceHeader = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                Style = (Style)Application.Current.Resources["smallListViewHeader"],
                Text = i18n.Translate("Balance")
            };
            Grid.SetColumn(balanceHeader, 3);
            ListViewHeaderGrid.Children.Add(balanceHeader);

            contentStack.Children.Add(ListViewHeaderGrid);

            // Transaction list
            var listViewStack = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            TransactionsListView = new ListView
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None
            };
            TransactionsListView.ItemSelected += OnTransactionsListViewItemSelected;

            var transactionTemplate = new DataTemplate();
            var transactionTemplateLoader = new TransactionTemplateLoader();
            transactionTemplateLoader.parentValues = new object[] { transactionTemplate, TransactionsListView, listViewStack, contentStack, PageGrid, this };
            transactionTemplateLoader.root = this;
            ((Xamarin.Forms.Internals.IDataTemplate)transactionTemplate).LoadTemplate = transactionTemplateLoader.LoadDataTemplate;
            TransactionsListView.ItemTemplate = transactionTemplate;

            listViewStack.Children.Add(TransactionsListView);
            contentStack.Children.Add(listViewStack);

            PageGrid.Children.Add(contentStack);

            Content = PageGrid;
        }
    }
}
