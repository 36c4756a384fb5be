using Student360Mobile.Converters;
using Student360Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Student360Mobile.Pages
{
    public partial class AbsentNoticeDetailsPage : ContentPage
    {
        AbsentNoticeViewModel vm;
        Grid FormGrid, StudentHeaderGrid;
        RowDefinition RowHeader;
        Image HeaderImage;
        Label FormNameLabel, FormNameLabel1, FormNameLabel2, ExistingEntryLabel, AddAttachmentMetarialIcon, AddAttachmentMaterialLabel, SaveMetarialIcon, SaveMaterialLabel, CancelMetarialIcon, CancelMaterialLabel;
        StackLayout FormDataStack;

        private void InitializeComponent()
        {
            vm = new AbsentNoticeViewModel();
            var nameScope = new NameScope();
            NameScope.SetNameScope(this, nameScope);
            ((INameScope)nameScope).RegisterName("vm", vm);

            Resources = new ResourceDictionary
            {
                { "counter", new CharactersLeftConverter() }
            };
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            Visual = VisualMarker.Material;
            BindingContext = vm;

            FormGrid = new Grid
            {
                ColumnSpacing = 0d,
                RowSpacing = 0d,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = new GridLength(66d) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            // Header: student picture, names and form title
            RowHeader = new RowDefinition { Height = new GridLength(45d) };
            StudentHeaderGrid = new Grid
            {
                Padding = new Thickness(0d),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                RowDefinitions = { RowHeader },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            HeaderImage = new Image
            {
                Aspect = Aspect.Fill,
                WidthRequest = 35d
            };
            Grid.SetRow(HeaderImage, 0);
            Grid.SetColumn(HeaderImage, 0);
            StudentHeaderGrid.Children.Add(HeaderImage);

            FormNameLabel1 = new Label
            {
                Style = FindResource<Style>("majorLabel"),
                Margin = new Thickness(10d, 0d, 0d, 0d)
            };
            FormNameLabel2 = new Label
            {
                Style = FindResource<Style>("minorLabel"),
                Margin = new Thickness(10d, 0d, 0d, 0d)
            };
            var headerTextStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Children = { FormNameLabel1, FormNameLabel2 }
            };
            Grid.SetRow(headerTextStack, 0);
            Grid.SetColumn(headerTextStack, 1);
            StudentHeaderGrid.Children.Add(headerTextStack);

            FormNameLabel = new Label
            {
                Margin = new Thickness(0d, 5d, 0d, 0d),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontFamily = FindResource<string>("BoldFont")
            };

            var headerStack = new StackLayout
            {
                Margin = new Thickness(0d),
                Padding = new Thickness(3d),
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Children = { StudentHeaderGrid, FormNameLabel }
            };
            Grid.SetRow(headerStack, 0);
            Grid.SetColumn(headerStack, 0);
            FormGrid.Children.Add(headerStack);

            ExistingEntryLabel = new Label
            {
                Margin = new Thickness(3d, 3d, 0d, 0d),
                Style = FindResource<Style>("minorLabel"),
                TextColor = Color.Red,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(ExistingEntryLabel, 1);
            Grid.SetColumn(ExistingEntryLabel, 0);
            FormGrid.Children.Add(ExistingEntryLabel);

            // Form fields
            var formScroll = new ScrollView();
            Grid.SetRow(formScroll, 2);
            Grid.SetColumn(formScroll, 0);

            FormDataStack = new StackLayout();
            FormDataStack.SetBinding(BindableLayout.ItemsSourceProperty, "formData");
            var templateLoader = new NoticeTemplate { root = this };
            var formDataTemplate = new DataTemplate(templateLoader.LoadDataTemplate);
            templateLoader.parentValues = new object[] { formDataTemplate, FormDataStack, formScroll, FormGrid, this };
            BindableLayout.SetItemTemplate(FormDataStack, formDataTemplate);
            formScroll.Content = FormDataStack;
            FormGrid.Children.Add(formScroll);

            // Bottom bar
            var buttonBar = new StackLayout
            {
                BackgroundColor = new Color(0.9098039269447327d, 0.9176470637321472d, 0.9647058844566345d, 1d),
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(buttonBar, 3);
            Grid.SetColumn(buttonBar, 0);

            var addAttachmentStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(3d, 0d, 0d, 2d)
            };
            var addAttachmentTap = new TapGestureRecognizer();
            addAttachmentTap.Tapped += AddAttachmentClicked;
            addAttachmentStack.GestureRecognizers.Add(addAttachmentTap);
            AddAttachmentMetarialIcon = new Label
            {
                HeightRequest = 33d,
                Margin = new Thickness(0d, 5d, 0d, 0d),
                Style = FindResource<Style>("MetarialIconBig"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            addAttachmentStack.Children.Add(AddAttachmentMetarialIcon);
            AddAttachmentMaterialLabel = new Label
            {
                Margin = new Thickness(0d, 3d, 0d, 0d),
                Style = FindResource<Style>("minorLabel"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = Translate("AddAttachments")
            };
            addAttachmentStack.Children.Add(AddAttachmentMaterialLabel);
            buttonBar.Children.Add(addAttachmentStack);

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
                HeightRequest = 33d,
                Margin = new Thickness(0d, 5d, 0d, 0d),
                Style = FindResource<Style>("MetarialIconBig"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black
            };
            saveStack.Children.Add(SaveMetarialIcon);
            SaveMaterialLabel = new Label
            {
                Margin = new Thickness(0d, 3d, 0d, 0d),
                Style = FindResource<Style>("minorLabel"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = Translate("Save")
            };
            saveStack.Children.Add(SaveMaterialLabel);
            buttonBar.Children.Add(saveStack);

            var cancelStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(30d, 0d, 3d, 0d)
            };
            var cancelTap = new TapGestureRecognizer();
            cancelTap.Tapped += CancelButtonClicked;
            cancelStack.GestureRecognizers.Add(cancelTap);
            CancelMetarialIcon = new Label
            {
                HeightRequest = 33d,
                Margin = new Thickness(0d, 5d, 0d, 0d),
                Style = FindResource<Style>("MetarialIconBig"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            cancelStack.Children.Add(CancelMetarialIcon);
            CancelMaterialLabel = new Label
            {
                Margin = new Thickness(0d, 3d, 0d, 0d),
                Style = FindResource<Style>("minorLabel"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = Translate("Cancel")
            };
            cancelStack.Children.Add(CancelMaterialLabel);
            buttonBar.Children.Add(cancelStack);

            FormGrid.Children.Add(buttonBar);

            Content = FormGrid;
        }

        private T FindResource<T>(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return (T)value;
            }
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
            {
                return (T)value;
            }
            return default(T);
        }

        private static string Translate(string key)
        {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }
    }
}
