/*
 * Builds in code the detail layout for one day of meal service: a header slot, the date with its
 * weekday, a two-column table of amounts, and a stack for itemized rows. Both constructors call
 * InitializeComponent first, because it creates the fields that the other partial fills. Every
 * binding here resolves against whatever BindingContext PageGrid is given.
 */
using Student360Mobile.Resx;

using Student360Mobile;
using Student360Mobile.Converters;
using Student360Mobile.Helpers;
using Student360Mobile.Services;

using Acr.UserDialogs;
using Xamarin.Auth;

using A = Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using I = Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using W = Xamarin.Forms.PlatformConfiguration.WindowsSpecific;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Auth;

using SQLite;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MealServiceTransactionDetailsPage : ContentPage
    {
        /// <summary>
        /// Created by InitializeComponent. HeaderStack and ItemsStack stay empty until the
        /// constructor that takes a MealService fills them.
        /// </summary>
        private Grid PageGrid;
        private StackLayout HeaderStack;
        private StackLayout ItemsStack;

        public MealServiceTransactionDetailsPage()
        {
            InitializeComponent();

            Title = i18n.Translate("MealServiceDetailByDate");
            I.Page.SetUseSafeArea(this.On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);

            this.SetDynamicResource(StyleProperty, "backgroundGrid");
            // InitializeComponent wraps PageGrid in a ScrollView, so its Parent is that ScrollView
            // and the ScrollView stays the content. PageGrid alone is used only when it has no
            // parent view.
            Content = PageGrid.Parent as View ?? PageGrid;
        }

        private void InitializeComponent()
        {
            var weekday = new DateToWeekdayConverter();
            var numberColor = new ZerosShouldBeGrayConverter();
            var showIfV10 = new ShowIfV10Converter();
            var showIfV9 = new ShowIfV9Converter();

            var hideIfOverdrawn = new ValueConverterGroup();
            hideIfOverdrawn.Add(new NegativeToOverdrawnStringConverter());
            hideIfOverdrawn.Add(new StringNullOrEmptyBoolConverter());

            Resources = new ResourceDictionary
            {
                { "Weekday", weekday },
                { "NumberColor", numberColor },
                { "BalanceBackgroundColor", new NegativeShouldBeYellowConverter() },
                { "NegativeIsOverdrawn", new NegativeToOverdrawnStringConverter() },
                { "StringNull", new StringNullOrEmptyBoolConverter() },
                { "V10", showIfV10 },
                { "V9", showIfV9 },
                { "HideIfOverdrawn", hideIfOverdrawn }
            };

            Title = Translate("MealServiceDetailByDate");
            SetValue(I.Page.UseSafeAreaProperty, true);
            Visual = VisualMarker.Material;

            PageGrid = new Grid();
            PageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            PageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            PageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            PageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            HeaderStack = new StackLayout();
            Grid.SetRow(HeaderStack, 0);
            PageGrid.Children.Add(HeaderStack);

            var dateStack = new StackLayout { Margin = new Thickness(0, 25, 0, 0) };
            Grid.SetRow(dateStack, 1);

            var dateLabel = new Label { Style = AppStyle("pageHeaderLabel") };
            dateLabel.SetBinding(Label.TextProperty, new Binding("Date", stringFormat: "{0:MM/dd/yy}"));
            dateStack.Children.Add(dateLabel);

            var weekdayLabel = new Label { Style = AppStyle("sectionHeaderLabel") };
            weekdayLabel.SetBinding(Label.TextProperty, new Binding("Date", converter: weekday));
            dateStack.Children.Add(weekdayLabel);

            PageGrid.Children.Add(dateStack);

            var amountsGrid = new Grid { Padding = new Thickness(5) };
            Grid.SetRow(amountsGrid, 2);
            amountsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            amountsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(75) });
            for (int row = 0; row < 9; row++)
            {
                amountsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            AddAmountRow(amountsGrid, 0, "Deposits", "Deposits", numberColor, null, null);
            AddAmountRow(amountsGrid, 1, "BreakfastMeal", "BreakFastMeal", numberColor, null, null);
            AddAmountRow(amountsGrid, 2, "BreakfastALaCarte", "BreakFastALaCarte", numberColor, null, null);
            AddAmountRow(amountsGrid, 3, "LunchMeal", "LunchMeal", numberColor, null, null);
            AddAmountRow(amountsGrid, 4, "LunchALaCarte", "LunchALaCarte", numberColor, null, null);
            AddAmountRow(amountsGrid, 5, "SnackMeal", "SnackMeal", numberColor, "SnackMeal", showIfV9);
            AddAmountRow(amountsGrid, 6, "SnackALaCarte", "SnackALaCarte", numberColor, "SnackMeal", showIfV9);
            AddAmountRow(amountsGrid, 7, "OtherMeal", "OtherMeal", numberColor, "OtherMeal", showIfV10);
            AddAmountRow(amountsGrid, 8, "OtherALaCarte", "OtherALaCarte", numberColor, "OtherMeal", showIfV10);

            PageGrid.Children.Add(amountsGrid);

            ItemsStack = new StackLayout();
            Grid.SetRow(ItemsStack, 3);
            PageGrid.Children.Add(ItemsStack);

            Content = new ScrollView { Content = PageGrid };
        }

        /// <summary>
        /// Adds a caption in column 0 and a right-aligned bound value in column 1 of the given row.
        /// When visibilityPath is set, both labels bind IsVisible to it, so the two Snack rows show
        /// or hide together through showIfV9 on SnackMeal.
        /// </summary>
        private static void AddAmountRow(Grid grid, int row, string captionKey, string valuePath,
            IValueConverter numberColor, string visibilityPath, IValueConverter visibilityConverter)
        {
            var caption = new Label
            {
                Style = AppStyle("gridLabel"),
                Text = Translate(captionKey)
            };
            if (visibilityPath != null)
            {
                caption.SetBinding(VisualElement.IsVisibleProperty, new Binding(visibilityPath, converter: visibilityConverter));
            }
            Grid.SetRow(caption, row);
            Grid.SetColumn(caption, 0);
            grid.Children.Add(caption);

            var value = new Label
            {
                Style = AppStyle("gridValue"),
                HorizontalOptions = LayoutOptions.End
            };
            value.SetBinding(Label.TextProperty, new Binding(valuePath));
            if (visibilityPath != null)
            {
                value.SetBinding(VisualElement.IsVisibleProperty, new Binding(visibilityPath, converter: visibilityConverter));
            }
            value.SetBinding(Label.TextColorProperty, new Binding(valuePath, converter: numberColor));
            Grid.SetRow(value, row);
            Grid.SetColumn(value, 1);
            grid.Children.Add(value);
        }

        private static Style AppStyle(string key)
        {
            return (Style)Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
