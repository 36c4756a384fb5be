/*
 * Fills the day-detail page from one MealService. The amount rows bind to it through PageGrid, and
 * the itemized section is built once, as fixed labels, from its MealServiceDetailItems. The
 * constructor must call InitializeComponent before touching HeaderStack, PageGrid or ItemsStack,
 * since those are created there. The item labels copy their values instead of binding, so later
 * changes to the item list do not appear on screen.
 */
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    public partial class MealServiceTransactionDetailsPage : ContentPage
    {
        /// <summary>
        /// The single day's record this page shows, set once in the constructor.
        /// </summary>
        readonly MealService _meals;
        /// <summary>
        /// Order matters here. _meals must be set before BuildGrid reads its items, and
        /// BindingContext is set on PageGrid so the Date and amount bindings from the layout
        /// resolve against this MealService.
        /// </summary>
        public MealServiceTransactionDetailsPage(MealService meals)
        {
            InitializeComponent();

            _meals = meals;

            HeaderStack.Children.Add(Utilities.SmallHeader());
            PageGrid.BindingContext = _meals;

            BuildGrid();
        }

        /// <summary>
        /// When the staff home flag is set, the page pops the top of the navigation stack without
        /// animation as soon as it appears.
        /// </summary>
        protected override async void OnAppearing()
        {
            if (Globals.StaffHomePressed)
            {
                await Navigation.PopAsync(false);
            }
        }

        /// <summary>
        /// Adds a bold heading, then for each detail item a 4x4 grid and a separator line. Columns
        /// 0 and 1 pair captions with the meal group, item type and item. Columns 2 and 3 pair
        /// captions with the transaction type, charge and deposit. Row 3 holds the processed time
        /// across all columns. With no items, only the heading is added.
        /// </summary>
        private void BuildGrid()
        {
            var items = ItemsStack.Children;

            var itemizedLabel = new Label
            {
                Text = AppResources.ItemizedDetails,
                Margin = new Thickness(5),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = IxroliaColors.FontColor,
                FontAttributes = FontAttributes.Bold
            };

            items.Add(itemizedLabel);

            foreach (var item in _meals.MealServiceDetailItems)
            {
                var grid = new Grid
                {
                    RowDefinitions = new RowDefinitionCollection
                    {

                        new RowDefinition{Height = GridLength.Auto},
                        new RowDefinition{Height = GridLength.Auto},
                        new RowDefinition{Height = GridLength.Auto},
                        new RowDefinition{Height = GridLength.Auto},
                    },
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition{Width = GridLength.Star},
                        new ColumnDefinition{Width = GridLength.Star},
                        new ColumnDefinition{Width = GridLength.Star},
                        new ColumnDefinition{Width = GridLength.Star},
                    },
                    Padding = new Thickness(5),
                };

                // Grid.Children.Add takes the view, then the column, then the row. Captions use
                // the shared font color, and values keep the default label color.
                grid.Children.Add(new Label
                {
                    Text = AppResources.MealGroup,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = IxroliaColors.FontColor,
                }, 0, 0);

                grid.Children.Add(new Label
                {
                    Text = item.MealGroup,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                }, 1, 0);

                grid.Children.Add(new Label
                {
                    Text = AppResources.ItemType,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = IxroliaColors.FontColor,
                }, 0, 1);

                grid.Children.Add(new Label
                {
                    Text = item.ItemType,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                }, 1, 1);

                grid.Children.Add(new Label
                {
                    Text = AppResources.Item,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = IxroliaColors.FontColor,
                }, 0, 2);

                grid.Children.Add(new Label
                {
                    Text = item.Item,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                }, 1, 2);

                grid.Children.Add(new Label
                {
                    Text = AppResources.Type,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = IxroliaColors.FontColor,
                }, 2, 0);

                grid.Children.Add(new Label
                {
                    Text = item.TransactionType,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                }, 3, 0);

                grid.Children.Add(new Label
                {
                    Text = AppResources.Charge,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = IxroliaColors.FontColor,
                }, 2, 1);

                grid.Children.Add(new Label
                {
                    Text = item.Charge,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                }, 3, 1);

                grid.Children.Add(new Label
                {
                    Text = AppResources.Deposit,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = IxroliaColors.FontColor,
                }, 2, 2);

                grid.Children.Add(new Label
                {
                    Text = item.Deposit,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                }, 3, 2);

                // The hh pattern is a 12-hour clock with the tt designator, so a Processed time of
                // 14:05 shows as 02:05 followed by the culture's PM marker.
                var processedStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        new Label
                        {
                            Text = "",
                            TextColor = IxroliaColors.FontColor,
                            FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                        },
                        new Label
                        {
                            Text = item.Processed.ToString("MM/dd/yy hh:mm tt"),                            
                            FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                        }
                    }
                };

                // The stack is placed at column 0, row 3, then spanned over all four columns so
                // the timestamp is not squeezed into one quarter of the width.
                grid.Children.Add(processedStack, 0, 3);
                Grid.SetColumnSpan(processedStack, 4);

                items.Add(grid);

                // The separator takes its look from the application-wide separator style. The
                // lookup throws if that key is missing.
                items.Add(new BoxView
                {
                    Style = (Style)Application.Current.Resources["separator"]
                });
            }
        }
    }
}
