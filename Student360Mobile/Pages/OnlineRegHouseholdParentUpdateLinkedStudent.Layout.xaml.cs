/*
 * Builds the page's visual tree in code: a toolbar with Back and Save buttons, a Delete button,
 * and a two-column grid of label and control rows for one linked student, all inside a ScrollView.
 * Most row labels and switches start hidden. Each switch binds two-way to a "…New" path on the
 * inherited binding context and shares one Toggled handler. The relationship and calling-order
 * pickers share one SelectedIndexChanged handler. Text comes from TranslateExtension, and styles
 * come from page resources before application resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using iOSPage = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using iOSPicker = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Picker;
using iOSUpdateMode = Xamarin.Forms.PlatformConfiguration.iOSSpecific.UpdateMode;

namespace Student360Mobile.Pages
{
    public partial class OnlineRegHouseholdParentUpdateLinkedStudent : ContentPage
    {
        private Grid ToolBarGrid;
        private Button ToolbarBackButton;
        private Button ToolbarSaveButton;
        private Button DeleteLinkedSudent;
        private Grid ContainerStack;
        private RowDefinition rowStudent;
        private RowDefinition rowRelationship;
        private RowDefinition rowPrimaryContact;
        private RowDefinition rowLivesWith;
        private RowDefinition rowEmergencyCt;
        private RowDefinition rowCallingSeq;
        private RowDefinition rowIsGuardian;
        private RowDefinition rowCanPickUp;
        private RowDefinition rowHasCustody;
        private RowDefinition rowRestricted;
        private Label Header;
        private Label StudentListLabel;
        private Picker StudentListPicker;
        private Label RelationshipLabel;
        private Picker RelationshipPicker;
        private Label PrimaryContactLabel;
        private Switch PrimaryContact;
        private Label LivesWithLabel;
        private Switch LivesWith;
        private Label EmergencyContactLabel;
        private Switch EmergencyContact;
        private Label CallingOrderLabel;
        private Picker CallingOrderPicker;
        private Label IsGuardianLabel;
        private Switch IsGuardian;
        private Label CanPickUpLabel;
        private Switch CanPickUp;
        private Label HasCustodyLabel;
        private Switch HasCustody;

        /// <summary>
        /// Assigns every control field, so the fields are null until this has run.
        /// </summary>
        private void InitializeComponent()
        {
            SetValue(iOSPage.UseSafeAreaProperty, true);
            Visual = VisualMarker.Material;

            var pageStack = new StackLayout { Orientation = StackOrientation.Vertical };

            // Toolbar
            ToolBarGrid = new Grid
            {
                BackgroundColor = Color.FromRgb(64, 82, 143),
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            ToolBarGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(57) });
            ToolBarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ToolBarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            ToolBarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ToolBarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            ToolbarBackButton = new Button
            {
                Style = FindStyle("whiteButton"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = "Back",
                Padding = new Thickness(2, 0, 0, 0)
            };
            ToolbarBackButton.Clicked += ToolbarBackButton_Clicked;
            ToolBarGrid.Children.Add(ToolbarBackButton, 0, 0);

            ToolbarSaveButton = new Button
            {
                Style = FindStyle("whiteButton"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Text = "Save"
            };
            ToolbarSaveButton.Clicked += ToolbarSaveButton_Clicked;
            ToolBarGrid.Children.Add(ToolbarSaveButton, 2, 0);

            pageStack.Children.Add(ToolBarGrid);

            DeleteLinkedSudent = new Button
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Text = Translate("Delete"),
                WidthRequest = 180,
                Padding = new Thickness(0, 5, 2, 0)
            };
            DeleteLinkedSudent.Clicked += DeleteLinkedStudent_Clicked;
            pageStack.Children.Add(DeleteLinkedSudent);

            // Linked student details
            ContainerStack = new Grid { RowSpacing = 0 };
            rowStudent = new RowDefinition { Height = GridLength.Auto };
            rowRelationship = new RowDefinition { Height = GridLength.Auto };
            rowPrimaryContact = new RowDefinition { Height = GridLength.Auto };
            rowLivesWith = new RowDefinition { Height = GridLength.Auto };
            rowEmergencyCt = new RowDefinition { Height = GridLength.Auto };
            rowCallingSeq = new RowDefinition { Height = GridLength.Auto };
            rowIsGuardian = new RowDefinition { Height = GridLength.Auto };
            rowCanPickUp = new RowDefinition { Height = GridLength.Auto };
            rowHasCustody = new RowDefinition { Height = GridLength.Auto };
            rowRestricted = new RowDefinition { Height = GridLength.Auto };
            ContainerStack.RowDefinitions.Add(rowStudent);
            ContainerStack.RowDefinitions.Add(rowRelationship);
            ContainerStack.RowDefinitions.Add(rowPrimaryContact);
            ContainerStack.RowDefinitions.Add(rowLivesWith);
            ContainerStack.RowDefinitions.Add(rowEmergencyCt);
            ContainerStack.RowDefinitions.Add(rowCallingSeq);
            ContainerStack.RowDefinitions.Add(rowIsGuardian);
            ContainerStack.RowDefinitions.Add(rowCanPickUp);
            ContainerStack.RowDefinitions.Add(rowHasCustody);
            ContainerStack.RowDefinitions.Add(rowRestricted);
            ContainerStack.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            ContainerStack.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });

            Header = new Label
            {
                HeightRequest = 50,
                VerticalOptions = LayoutOptions.Center,
                Style = FindStyle("majorLabel"),
                BackgroundColor = Color.LightGray
            };
            ContainerStack.Children.Add(Header, 0, 2, 0, 1);

            StudentListLabel = CreateRowLabel("SelectStudent");
            ContainerStack.Children.Add(StudentListLabel, 0, 0);

            StudentListPicker = new Picker
            {
                WidthRequest = 180,
                HorizontalOptions = LayoutOptions.Fill,
                Style = FindStyle("minorPicker"),
                VerticalOptions = LayoutOptions.Center,
                Title = "Select - Student",
                ItemDisplayBinding = new Binding("CodeDescription", BindingMode.TwoWay),
                Margin = new Thickness(0, 3, 0, 3)
            };
            StudentListPicker.SetValue(iOSPicker.UpdateModeProperty, iOSUpdateMode.WhenFinished);
            ContainerStack.Children.Add(StudentListPicker, 1, 0);

            RelationshipLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Style = FindStyle("minorLabel"),
                IsVisible = false,
                Margin = new Thickness(0, 3, 0, 3)
            };
            ContainerStack.Children.Add(RelationshipLabel, 0, 1);

            RelationshipPicker = new Picker
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center,
                Title = "",
                WidthRequest = 180,
                Style = FindStyle("minorPicker"),
                IsVisible = false,
                ItemDisplayBinding = new Binding("CodeDescription", BindingMode.TwoWay),
                Margin = new Thickness(0, 3, 0, 3)
            };
            RelationshipPicker.SelectedIndexChanged += Picker_SelectedIndexChanged;
            RelationshipPicker.SetValue(iOSPicker.UpdateModeProperty, iOSUpdateMode.WhenFinished);
            ContainerStack.Children.Add(RelationshipPicker, 1, 1);

            PrimaryContactLabel = CreateRowLabel("PrimaryContact");
            ContainerStack.Children.Add(PrimaryContactLabel, 0, 2);
            PrimaryContact = CreateRowSwitch("PrimaryContactNew");
            PrimaryContact.IsEnabled = false;
            ContainerStack.Children.Add(PrimaryContact, 1, 2);

            LivesWithLabel = CreateRowLabel("LivesWith");
            ContainerStack.Children.Add(LivesWithLabel, 0, 3);
            LivesWith = CreateRowSwitch("LivesWithNew");
            ContainerStack.Children.Add(LivesWith, 1, 3);

            EmergencyContactLabel = CreateRowLabel("EmergencyContact");
            ContainerStack.Children.Add(EmergencyContactLabel, 0, 4);
            EmergencyContact = CreateRowSwitch("EmergencyContactNew");
            ContainerStack.Children.Add(EmergencyContact, 1, 4);

            CallingOrderLabel = CreateRowLabel("CallingOrder");
            ContainerStack.Children.Add(CallingOrderLabel, 0, 5);

            CallingOrderPicker = new Picker
            {
                WidthRequest = 180,
                HorizontalOptions = LayoutOptions.Fill,
                Style = FindStyle("minorPicker"),
                VerticalOptions = LayoutOptions.Center,
                ItemDisplayBinding = new Binding("CodeDescription", BindingMode.TwoWay),
                Margin = new Thickness(0, 3, 0, 3)
            };
            CallingOrderPicker.SetValue(iOSPicker.UpdateModeProperty, iOSUpdateMode.WhenFinished);
            CallingOrderPicker.SelectedIndexChanged += Picker_SelectedIndexChanged;
            ContainerStack.Children.Add(CallingOrderPicker, 1, 5);

            IsGuardianLabel = CreateRowLabel("IsGuardian");
            ContainerStack.Children.Add(IsGuardianLabel, 0, 6);
            IsGuardian = CreateRowSwitch("IsGuardianNew");
            ContainerStack.Children.Add(IsGuardian, 1, 6);

            CanPickUpLabel = CreateRowLabel("CanPickUp");
            ContainerStack.Children.Add(CanPickUpLabel, 0, 7);
            CanPickUp = CreateRowSwitch("CanPickUpNew");
            ContainerStack.Children.Add(CanPickUp, 1, 7);

            HasCustodyLabel = CreateRowLabel("HasCustody");
            ContainerStack.Children.Add(HasCustodyLabel, 0, 8);
            HasCustody = CreateRowSwitch("HasCustodyNew");
            ContainerStack.Children.Add(HasCustody, 1, 8);

            pageStack.Children.Add(ContainerStack);

            Content = new ScrollView { Content = pageStack };
        }

        /// <summary>
        /// The text is translated once, at creation, and the label starts hidden.
        /// </summary>
        private Label CreateRowLabel(string textKey)
        {
            return new Label
            {
                Text = Translate(textKey),
                VerticalOptions = LayoutOptions.Center,
                Style = FindStyle("minorLabel"),
                IsVisible = false,
                Margin = new Thickness(0, 3, 0, 3)
            };
        }

        /// <summary>
        /// The switch starts hidden and its toggled state follows the given path on whatever
        /// binding context it inherits.
        /// </summary>
        private Switch CreateRowSwitch(string bindingPath)
        {
            var toggle = new Switch
            {
                VerticalOptions = LayoutOptions.Center,
                IsVisible = false,
                Margin = new Thickness(0, 3, 0, 3)
            };
            // TwoWay means a user toggle writes straight back to the bound property.
            toggle.SetBinding(Switch.IsToggledProperty, new Binding(bindingPath, BindingMode.TwoWay));
            toggle.Toggled += Switch_Toggled;
            return toggle;
        }

        private string Translate(string key)
        {
            // Gets the translation through the markup-extension path with no service provider; any
            // non-string result becomes null.
            return ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null) as string;
        }

        private Style FindStyle(string key)
        {
            object value;
            // Page resources win over application resources, so a key defined in both resolves to
            // the page's style; a key found nowhere yields null and the control keeps its default
            // look.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as Style;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;
            return null;
        }
    }
}
