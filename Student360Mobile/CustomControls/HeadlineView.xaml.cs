/*
 * A banner control that shows a message, an icon glyph and an optional close button, and turns
 * taps into bound commands. Each bindable property's change callback copies the new value into a
 * child element built by InitializeComponent (Message, Icon, ContentGrid or CloseButton). The
 * plain property wrappers read and write those child elements directly rather than the bindable
 * store, so a binding reaches the children through the callbacks while a code assignment reaches
 * them through the setters.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.CustomControls
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class HeadlineView : ContentView
    {
        /// <summary>
        /// Has a callback but no CLR wrapper over GetValue, so only a SetValue call or a binding
        /// triggers it; an empty default raises no change, so the XAML-defined text stays until a
        /// value arrives.
        /// </summary>
        public static readonly BindableProperty MessageTextProperty = BindableProperty.Create(
            nameof(MessageText),
            typeof(string),
            typeof(HeadlineView),
            "",
            propertyChanged: MessageTextPropertyChanged,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty IconTextProperty = BindableProperty.Create(
            nameof(IconText),
            typeof(string),
            typeof(HeadlineView),
            "",
            propertyChanged: IconTextPropertyChanged,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty IconColorProperty = BindableProperty.Create(
            nameof(IconColor),
            typeof(Color),
            typeof(HeadlineView),
            Color.Black,
            propertyChanged: IconColorPropertyChanged,
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// No change callback: the value is read only at tap time through the CloseCommand getter.
        /// </summary>
        public static readonly BindableProperty CloseCommandProperty = BindableProperty.Create(
            nameof(CloseCommand),
            typeof(ICommand),
            typeof(HeadlineView),
            null);

        public static readonly BindableProperty ViewCommandProperty = BindableProperty.Create(
            nameof(ViewCommand),
            typeof(ICommand),
            typeof(HeadlineView),
            null);

        /// <summary>
        /// This and ShowClose use the default binding mode instead of naming one.
        /// </summary>
        public static readonly BindableProperty HeadlineBackgroundColorProperty = BindableProperty.Create(
            nameof(HeadlineBackgroundColor), 
            typeof(Color), 
            typeof(HeadlineView), 
            Color.Transparent, 
            propertyChanged: HeadlineBackgroundColorPropertyChanged);

        public static readonly BindableProperty ShowCloseProperty = BindableProperty.Create(
            nameof(ShowClose),
            typeof(bool),
            typeof(HeadlineView),
            false,
            propertyChanged: ShowClosePropertyChanged);

        public ICommand CloseCommand
        {
            get => (ICommand)GetValue(CloseCommandProperty);
            set { SetValue(CloseCommandProperty, value); }
        }

        public ICommand ViewCommand
        {
            get => (ICommand)GetValue(ViewCommandProperty);
            set { SetValue(ViewCommandProperty, value); }
        }

        public HeadlineView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, since CloseButton is only assigned there; the glyph
            // is set in code rather than XAML.
            CloseButton.Text = "\uE5CD"; 
        }

        private static void MessageTextPropertyChanged(BindableObject bindable, object oldValue, object newValue) 
        {
            // A null value is skipped rather than cleared, so binding null after "Hello" leaves
            // "Hello" shown.
            if (bindable is HeadlineView customButton && newValue != null)
            {
                customButton.Message.Text = newValue.ToString();
            }
        }

        private static void IconTextPropertyChanged(BindableObject bindable, object oldValue, object newValue) 
        {
            if (bindable is HeadlineView customButton && newValue != null)
            {
                customButton.Icon.Text = newValue.ToString();
            }
        }

        private static void IconColorPropertyChanged(BindableObject bindable, object oldValue, object newValue) 
        {
            // A value that is not a Color is ignored, leaving the previous icon color.
            if (bindable is HeadlineView customButton && newValue is Color color)
            {
                customButton.Icon.TextColor = color;
            }
        }

        private static void HeadlineBackgroundColorPropertyChanged(BindableObject bindable, object oldValue, object newValue) {
            if (bindable is HeadlineView customButton && newValue is Color color)
            {
                customButton.ContentGrid.BackgroundColor = color;
            }
        }

        private static void ShowClosePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is HeadlineView customButton)
            {
                // Unboxes directly, so the bound value must be a bool.
                customButton.CloseButton.IsVisible = (bool)newValue;
            }
        }

        public string MessageText
        {
            get => Message.Text;
            set => Message.Text = value;
        }

        public Color HeadlineBackgroundColor
        {
            get => ContentGrid.BackgroundColor;
            set => ContentGrid.BackgroundColor = value;
        }

        public bool ShowClose
        {
            get => CloseButton.IsVisible;
            set => CloseButton.IsVisible = value;
        }

        public string IconText
        {
            get => Icon.Text;
            // Null and empty both become "", so the Icon never receives null through this setter.
            set => Icon.Text = !string.IsNullOrEmpty(value) ? value : "";
        }

        public Color IconColor
        {
            get => Icon.TextColor;
            set => Icon.TextColor = value;
        }

        void OnViewLink_Tapped(object sender, EventArgs e)
        {
            // With no command bound the tap does nothing; the command always gets a null
            // parameter, so its CanExecute is not consulted here.
            ViewCommand?.Execute(null);
        }

        void OnCloseLink_Tapped(object sender, EventArgs e)
        {
            CloseCommand?.Execute(null);
        }
    }
}
