/*
 * Shows the selected student's transportation records in a page built in code, with a header above
 * a scrollable list bound to the view model's Transportations. Each appearance subscribes to the
 * "NOTC" alert and reloads data only when the selected student has changed.
 */
using Student360Mobile.Services;
using System;
using System.Threading.Tasks;
using Student360Mobile.Resx;
using Student360Mobile.ViewModels;
using Acr.UserDialogs;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    public partial class TransportationPage : ContentPage
    {
        /// <summary>
        /// Id of the student whose data is shown. It starts at 0, so the first appearance loads for
        /// any nonzero student Id.
        /// </summary>
        int _oldStuId;
        TransportationViewModel vm;
        StackLayout HeaderStack;
        StackLayout BoundStack;

        public TransportationPage()
        {
            InitializeComponent();
        }

        void InitializeComponent()
        {
            vm = new TransportationViewModel();
            HeaderStack = new StackLayout();
            BoundStack = new StackLayout();

            Title = (string)((IMarkupExtension)new TranslateExtension { Text = "Transportation" }).ProvideValue(null);
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);
            Visual = VisualMarker.Material;
            BindingContext = vm;

            BoundStack.SetBinding(BindableLayout.ItemsSourceProperty, "Transportations");
            BindableLayout.SetItemTemplate(BoundStack, new DataTemplate(CreateTransportationTemplate));

            Grid grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            Grid.SetRow(HeaderStack, 0);
            grid.Children.Add(HeaderStack);

            ScrollView scroll = new ScrollView { Content = BoundStack };
            Grid.SetRow(scroll, 1);
            grid.Children.Add(scroll);

            Content = grid;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC", (sender) =>
            {
                DisplayAlert(AppResources.NOTC, AppResources.NOTCMessage, "OK");
            }, null);
            if (_oldStuId != Globals.SelectedStudent.Id)
            {
                _oldStuId = Globals.SelectedStudent.Id;
                // Clearing also removes any empty-state label left by an earlier load.
                HeaderStack.Children.Clear();
                HeaderStack.Children.Add(Utilities.SmallHeader());

                await MakePageAsync();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Pairs with the subscription in OnAppearing, so the alert only shows while this page
            // is visible.
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
        }

        async Task MakePageAsync()
        {
            UserDialogs.Instance.ShowLoading();
            await vm.GetTransportation();
            // The empty-state label goes in the header because the bound list has nothing to show.
            if (vm.Transportations.Count == 0)
            {
                Label l = new Label { Text = AppResources.NoTransportationDataExists, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalOptions = LayoutOptions.Center };
                HeaderStack.Children.Add(l);
            }
            UserDialogs.Instance.HideLoading();

        }
    }
}
