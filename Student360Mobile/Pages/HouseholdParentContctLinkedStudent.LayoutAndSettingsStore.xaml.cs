/*
 * Builds a modal page in code for editing one link between a household parent contact and a
 * student, then fills it from JSON stored in the app settings. The constructor logs a page-load
 * analytics event and builds the layout. It then reads the household students and the relationship
 * codes, and either prepares an empty link (key zero) or loads the stored link with that key.
 * LoadStudents fills the pickers and restores the current selections, and SetControlsState then
 * applies the per-field visibility and editability rules. Saving copies the picker selections and
 * switch states into the link held in _householdParentContactlinks and closes the modal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Settings;
using Newtonsoft.Json;
using System.Diagnostics;
using Switch = Xamarin.Forms.Switch;
using Microsoft.AppCenter.Analytics;
using Xamarin.Essentials;
using iOSSpecific = Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Student360Mobile.Pages
{
    public partial class HouseholdParentContctLinkedStudent : ContentPage
    {
        /// <summary>
        /// Key of the link being edited. Zero means a new link and routes the constructor to
        /// LoadRowEmpty instead of LoadRowWithData; the value is also written back into the link on
        /// save.
        /// </summary>
        int _householdParentContactKey;
        /// <summary>
        /// Household student key passed in by the caller; when it is positive, LoadStudents looks
        /// up that student's StudentKey.
        /// </summary>
        int _householdStudentKey;
        /// <summary>
        /// The link this page edits: a fresh object for a new link, replaced by the stored entry in
        /// LoadRowWithData, and filled from the controls on save.
        /// </summary>
        HouseholdParentContactLinks _householdParentContactlinks = new HouseholdParentContactLinks();
        /// <summary>
        /// Students behind StudentListPicker, added in list order, so a picker index is also an
        /// index into this list, which is how save reads _householdStudents[SelectedIndex].
        /// </summary>
        List<HouseholdStudent> _householdStudents = new List<HouseholdStudent>();
        /// <summary>
        /// Relationship codes in stored order; RelationshipPicker items are added in the same
        /// order, so a picker index maps directly to a code here.
        /// </summary>
        List<Code> _relationshipList = new List<Code>();
        /// <summary>
        /// Index of the student whose StudentKey matches the loaded link, found in LoadStudents.
        /// </summary>
        int _selectedStudent = 0;

        #region Layout
        Grid ToolBarGrid;
        Button ToolbarBackButton;
        Button ToolbarSaveButton;
        Button ToolbarResetButton;
        Button DeleteLinkedSudent;
        Grid ContainerStack;
        RowDefinition rowStudent;
        RowDefinition rowRelationship;
        RowDefinition rowPrimaryContact;
        RowDefinition rowLivesWith;
        RowDefinition rowEmergencyCt;
        RowDefinition rowCallingSeq;
        RowDefinition rowIsGuardian;
        RowDefinition rowCanPickUp;
        RowDefinition rowHasCustody;
        RowDefinition rowRestricted;
        Label Header;
        Label StudentListLabel;
        Picker StudentListPicker;
        Label RelationshipLabel;
        Picker RelationshipPicker;
        Label PrimaryContactLabel;
        Switch PrimaryContact;
        Label LivesWithLabel;
        Switch LivesWith;
        Label EmergencyContactLabel;
        Switch EmergencyContact;
        Label CallingOrderLabel;
        Picker CallingOrderPicker;
        Label IsGuardianLabel;
        Switch IsGuardian;
        Label CanPickUpLabel;
        Switch CanPickUp;
        Label HasCustodyLabel;
        Switch HasCustody;
        Label RestrictedLabel;
        Switch Restricted;
        /// <summary>
        /// Switches that are never placed in the layout; LoadRowWithData binds their IsToggled to
        /// the link's property names, and some of them get Switch_Toggled on PropertyChanged.
        /// </summary>
        Switch PrimaryContactNew = new Switch(), LivesWithNew = new Switch(), EmergencyContactNew = new Switch(), IsGuardianNew = new Switch(), CanPickUpNew = new Switch(), HasCustodyNew = new Switch(), RestrictedNew = new Switch();

        /// <summary>
        /// Builds the whole page: a toolbar row with Back, Save and Reset, a Delete button, and a
        /// two-column grid with 2:3 star widths. The grid has one auto-height row per field, so
        /// SetControlsState can collapse a field by setting its row height to zero.
        /// </summary>
        void InitializeComponent()
        {
            SetValue(iOSSpecific.Page.UseSafeAreaProperty, true);
            Visual = VisualMarker.Material;

            ToolBarGrid = new Grid
            {
                BackgroundColor = Color.FromRgb(64, 82, 143),
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            ToolBarGrid.RowDefinitions.Add(new RowDefinition { Height = 57 });
            ToolBarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ToolBarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            ToolBarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ToolBarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            ToolbarBackButton = new Button
            {
                Style = GetStyle("whiteButton"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = "Back",
                Padding = new Thickness(2, 0, 0, 0)
            };
            ToolbarBackButton.Clicked += ToolbarBackButton_Clicked;
            ToolBarGrid.Children.Add(ToolbarBackButton, 0, 0);

            ToolbarSaveButton = new Button
            {
                Style = GetStyle("whiteButton"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Text = "Save"
            };
            ToolbarSaveButton.Clicked += ToolbarSaveButton_Clicked;
            ToolBarGrid.Children.Add(ToolbarSaveButton, 2, 0);

            ToolbarResetButton = new Button
            {
                Style = GetStyle("whiteButton"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = "Reset",
                Padding = new Thickness(15, 0, 2, 0)
            };
            ToolbarResetButton.Clicked += ToolbarResetButton_Clicked;
            ToolBarGrid.Children.Add(ToolbarResetButton, 3, 0);

            DeleteLinkedSudent = new Button
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Text = Translate("Delete"),
                WidthRequest = 180,
                Padding = new Thickness(0, 5, 2, 0)
            };
            DeleteLinkedSudent.Clicked += DeleteLinkedStudent_Clicked;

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
                Style = GetStyle("majorLabel"),
                BackgroundColor = Color.LightGray
            };
            ContainerStack.Children.Add(Header, 0, 2, 0, 1);

            StudentListLabel = CreateMinorLabel("SelectStudent");
            ContainerStack.Children.Add(StudentListLabel, 0, 0);

            StudentListPicker = CreatePicker();
            StudentListPicker.Title = "Select - Student";
            ContainerStack.Children.Add(StudentListPicker, 1, 0);

            RelationshipLabel = CreateMinorLabel(null);
            ContainerStack.Children.Add(RelationshipLabel, 0, 1);

            RelationshipPicker = CreatePicker();
            RelationshipPicker.Title = "";
            RelationshipPicker.SelectedIndexChanged += Picker_SelectedIndexChanged;
            RelationshipPicker.IsVisible = false;
            ContainerStack.Children.Add(RelationshipPicker, 1, 1);

            PrimaryContactLabel = CreateMinorLabel("PrimaryContact");
            ContainerStack.Children.Add(PrimaryContactLabel, 0, 2);

            PrimaryContact = CreateToggle("PrimaryContactNew");
            PrimaryContact.IsEnabled = false;
            ContainerStack.Children.Add(PrimaryContact, 1, 2);

            LivesWithLabel = CreateMinorLabel("LivesWith");
            ContainerStack.Children.Add(LivesWithLabel, 0, 3);

            LivesWith = CreateToggle("LivesWithNew");
            ContainerStack.Children.Add(LivesWith, 1, 3);

            EmergencyContactLabel = CreateMinorLabel("EmergencyContact");
            ContainerStack.Children.Add(EmergencyContactLabel, 0, 4);

            EmergencyContact = CreateToggle("EmergencyContactNew");
            ContainerStack.Children.Add(EmergencyContact, 1, 4);

            CallingOrderLabel = CreateMinorLabel("CallingOrder");
            ContainerStack.Children.Add(CallingOrderLabel, 0, 5);

            CallingOrderPicker = CreatePicker();
            CallingOrderPicker.SelectedIndexChanged += Picker_SelectedIndexChanged;
            ContainerStack.Children.Add(CallingOrderPicker, 1, 5);

            IsGuardianLabel = CreateMinorLabel("IsGuardian");
            ContainerStack.Children.Add(IsGuardianLabel, 0, 6);

            IsGuardian = CreateToggle("IsGuardianNew");
            ContainerStack.Children.Add(IsGuardian, 1, 6);

            CanPickUpLabel = CreateMinorLabel("CanPickUp");
            ContainerStack.Children.Add(CanPickUpLabel, 0, 7);

            CanPickUp = CreateToggle("CanPickUpNew");
            ContainerStack.Children.Add(CanPickUp, 1, 7);

            HasCustodyLabel = CreateMinorLabel("HasCustody");
            ContainerStack.Children.Add(HasCustodyLabel, 0, 8);

            HasCustody = CreateToggle("HasCustodyNew");
            ContainerStack.Children.Add(HasCustody, 1, 8);

            RestrictedLabel = CreateMinorLabel("Restricted");
            ContainerStack.Children.Add(RestrictedLabel, 0, 9);

            Restricted = CreateToggle("RestrictedNew");
            ContainerStack.Children.Add(Restricted, 1, 9);

            StackLayout pageStack = new StackLayout { Orientation = StackOrientation.Vertical };
            pageStack.Children.Add(ToolBarGrid);
            pageStack.Children.Add(DeleteLinkedSudent);
            pageStack.Children.Add(ContainerStack);

            Content = new ScrollView { Content = pageStack };
        }

        /// <summary>
        /// Creates a field label that starts hidden; SetControlsState or the load methods decide
        /// later whether it shows. A null key skips translation and leaves the label without text,
        /// as for the relationship label.
        /// </summary>
        Label CreateMinorLabel(string textKey)
        {
            Label label = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Style = GetStyle("minorLabel"),
                IsVisible = false,
                Margin = new Thickness(0, 3, 0, 3)
            };
            if (textKey != null)
                label.Text = Translate(textKey);
            return label;
        }

        /// <summary>
        /// Shared picker setup; each item is displayed through a binding to CodeDescription.
        /// </summary>
        Picker CreatePicker()
        {
            Picker picker = new Picker
            {
                WidthRequest = 180,
                HorizontalOptions = LayoutOptions.Fill,
                Style = GetStyle("minorPicker"),
                VerticalOptions = LayoutOptions.Center,
                ItemDisplayBinding = new Binding("CodeDescription", BindingMode.TwoWay),
                Margin = new Thickness(0, 3, 0, 3)
            };
            // On iOS the selection is committed only when the user finishes with the picker, not
            // while the wheel scrolls, so SelectedIndexChanged fires once per choice.
            picker.SetValue(iOSSpecific.Picker.UpdateModeProperty, iOSSpecific.UpdateMode.WhenFinished);
            return picker;
        }

        /// <summary>
        /// Creates a hidden switch that is two-way bound to bindingPath on its binding context and
        /// wired to Switch_Toggled, so a change marks the page dirty once the initial load is over.
        /// </summary>
        Switch CreateToggle(string bindingPath)
        {
            Switch toggle = new Switch();
            toggle.SetBinding(Switch.IsToggledProperty, new Binding(bindingPath, BindingMode.TwoWay));
            toggle.VerticalOptions = LayoutOptions.Center;
            toggle.IsVisible = false;
            toggle.Margin = new Thickness(0, 3, 0, 3);
            toggle.Toggled += Switch_Toggled;
            return toggle;
        }

        /// <summary>
        /// Looks up a style by key in the application resources; a key that is missing from the
        /// dictionary throws.
        /// </summary>
        static Style GetStyle(string key) => (Style)Application.Current.Resources[key];

        /// <summary>
        /// Resolves a localized string by calling the TranslateExtension markup extension directly,
        /// with no service provider.
        /// </summary>
        static string Translate(string key) => (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        #endregion

        /// <summary>
        /// householdParentContact supplies both keys: HouseholdParentContactKey chooses between a
        /// new and an existing link, and HouseholdStudentKey chooses the default student.
        /// </summary>
        public HouseholdParentContctLinkedStudent(HouseholdParentContact householdParentContact)
        {
            // Records the page name, device model, platform, OS version and stored user name.
            Analytics.TrackEvent("LoadPage", new Dictionary<string, string> {
                { "Page", this.GetType().Name.ToString() },
                { "Device", DeviceInfo.Model.ToString() },
                { "Platform", DeviceInfo.Platform.ToString() },
                { "Version", DeviceInfo.VersionString.ToString() },
                { "User", CrossSettings.Current.GetValueOrDefault("UserName", null) }
            });

            // The controls must exist before the load methods below read or change them.
            InitializeComponent();

            _householdParentContactKey = householdParentContact.HouseholdParentContactKey;
            _householdStudentKey = householdParentContact.HouseholdStudentKey;

            List<HouseholdStudent> _householdStudentList = new List<HouseholdStudent>();
            _householdStudentList = JsonConvert.DeserializeObject<List<HouseholdStudent>>(CrossSettings.Current.GetValueOrDefault("HouseholdStudent", null));
            // FirstOrDefault gives null when no student has the passed key; LoadRowEmpty then
            // stores key 0 and a null student name.
            HouseholdStudent householdStudent = _householdStudentList.Where(a => a.HouseholdStudentKey == _householdStudentKey).FirstOrDefault();

            // Keeps only codes whose CodeType is Relationship; their order fixes the
            // RelationshipPicker item order.
            _relationshipList = JsonConvert.DeserializeObject<List<Code>>(CrossSettings.Current.GetValueOrDefault("CodeTables", null)).Where(a => a.CodeType == "Relationship").ToList();

            if (_householdParentContactKey == 0)
                LoadRowEmpty(householdStudent);
            else
                LoadRowWithData(_householdParentContactKey);

            // Runs after the link is loaded because it selects by the link's StudentKey and
            // RelationshipCode, and before SetControlsState so that the visibility rules are
            // applied last.
            LoadStudents();
            SetControlsState();
        }

        #region ToolBar
        /// <summary>
        /// Checks that a student and a relationship are picked, copies every control into
        /// _householdParentContactlinks and closes the modal. The button stays disabled during the
        /// check and is re-enabled only when a check fails.
        /// </summary>
        async Task ToolbarSaveButton_Clicked()
        {
            ToolbarSaveButton.IsEnabled = false;

            if (StudentListPicker.SelectedIndex == -1)
            {
                await DisplayAlert("Error", "Please select Stude", "OK");
                ToolbarSaveButton.IsEnabled = true;
                return;
            }

            if (RelationshipPicker.SelectedIndex == -1)
            {
                await DisplayAlert("Error", "Please select Relationship", "OK");
                ToolbarSaveButton.IsEnabled = true;
                return;
            }
            
            // Valid because the picker items were added in the same order as _householdStudents.
            HouseholdStudent householdStudent = _householdStudents[StudentListPicker.SelectedIndex];
            _householdParentContactlinks.HouseholdStudentKey = householdStudent.HouseholdStudentKey;
            _householdParentContactlinks.Student = householdStudent.Student;

            // The same index alignment holds between RelationshipPicker and _relationshipList.
            Code relationshipCode = _relationshipList[RelationshipPicker.SelectedIndex];

            _householdParentContactlinks.RelationshipCode = relationshipCode.Value;
            _householdParentContactlinks.RelationshipCodeDescription = relationshipCode.Description;
            _householdParentContactlinks.PrimaryContact = PrimaryContact.IsToggled;
            _householdParentContactlinks.LivesWith = LivesWith.IsToggled;
            _householdParentContactlinks.EmergencyContact = EmergencyContact.IsToggled;
            // Stores the picker index itself as the calling order, so an empty selection is stored
            // as -1.
            _householdParentContactlinks.CallingOrder = (int?)CallingOrderPicker.SelectedIndex;
            _householdParentContactlinks.IsGuardian = IsGuardian.IsToggled;
            _householdParentContactlinks.CanPickUp = CanPickUp.IsToggled;
            _householdParentContactlinks.HasCustody = HasCustody.IsToggled;
            _householdParentContactlinks.Restricted = Restricted.IsToggled;
            _householdParentContactlinks.HouseholdParentContactKey = _householdParentContactKey;

            await Navigation.PopModalAsync();
        }
        #endregion
        /// <summary>
        /// Prepares a new link: the student key and name come from the matched household student (0
        /// and null when none matched). The primary contact, lives-with and emergency labels are
        /// shown, and change handlers are hooked up.
        /// </summary>
        void LoadRowEmpty(HouseholdStudent householdStudent)
        {
            _householdParentContactlinks.HouseholdStudentKey = householdStudent?.HouseholdStudentKey ?? 0;
            _householdParentContactlinks.Student = householdStudent?.Student;

            EmergencyContactLabel.IsVisible = true;
            // PropertyChanged fires for any property change on the switch, not only IsToggled, so
            // Switch_Toggled runs for those changes too.
            EmergencyContact.PropertyChanged += Switch_Toggled;
            EmergencyContact.IsEnabled = true;
            LivesWith.PropertyChanged += Switch_Toggled;
            LivesWith.IsEnabled = true;
            LivesWithNew.PropertyChanged += Switch_Toggled;
            LivesWithLabel.IsVisible = true;
            PrimaryContactNew.PropertyChanged += Switch_Toggled;
            PrimaryContactLabel.IsVisible = true;
        }

        /// <summary>
        /// Replaces the working link with the stored link whose HouseholdParentContactKey equals
        /// linkId, read from the settings JSON; First throws if none matches.
        /// </summary>
        void LoadRowWithData(int linkId)
        {
            List<HouseholdParentContactLinks> _householdParentContactLinksList = new List<HouseholdParentContactLinks>();
            _householdParentContactLinksList = JsonConvert.DeserializeObject<List<HouseholdParentContactLinks>>(CrossSettings.Current.GetValueOrDefault("HouseholdParentContactLinks", null));

            _householdParentContactlinks = _householdParentContactLinksList.Where(a => a.HouseholdParentContactKey == linkId).First();

            // The student row is shown only when the stored link carries a positive key.
            if (_householdParentContactlinks.HouseholdParentContactKey > 0)
            {
                StudentListLabel.IsVisible = true;
                StudentListPicker.IsVisible = true;
            }

            // The student can be changed only when DataHelper.GenerationNumber is above 2.
            if (DataHelper.GenerationNumber <= 2)
                StudentListPicker.IsEnabled = false;
            else
                StudentListPicker.IsEnabled = true;

            // Hooks change handlers onto every field so that any edit marks the page dirty.
            RelationshipPicker.PropertyChanged += Switch_Toggled;


            PrimaryContact.Toggled += Switch_Toggled;
            PrimaryContact.IsEnabled = true;
            LivesWith.Toggled += Switch_Toggled;
            LivesWith.IsEnabled = true;
            EmergencyContact.Toggled += Switch_Toggled;
            EmergencyContact.IsEnabled = true;
            CallingOrderPicker.PropertyChanged += Switch_Toggled;
            IsGuardian.Toggled += Switch_Toggled;
            IsGuardian.IsEnabled = true;
            CanPickUp.Toggled += Switch_Toggled;
            CanPickUp.IsEnabled = true;
            HasCustody.Toggled += Switch_Toggled;
            HasCustody.IsEnabled = true;
            Restricted.Toggled += Switch_Toggled;
            Restricted.IsEnabled = true;

            // Binds the detached switches to the plain field names; the visible switches from
            // CreateToggle are bound the other way round, to the ...New paths.
            PrimaryContactNew.SetBinding(Switch.IsToggledProperty, new Binding("PrimaryContact"));
            LivesWithNew.SetBinding(Switch.IsToggledProperty, new Binding("LivesWith"));
            EmergencyContactNew.SetBinding(Switch.IsToggledProperty, new Binding("EmergencyContact"));
            IsGuardianNew.SetBinding(Switch.IsToggledProperty, new Binding("IsGuardian"));
            CanPickUpNew.SetBinding(Switch.IsToggledProperty, new Binding("CanPickUp"));
            HasCustodyNew.SetBinding(Switch.IsToggledProperty, new Binding("HasCustody"));
            RestrictedNew.SetBinding(Switch.IsToggledProperty, new Binding("Restricted"));
        }

        /// <summary>
        /// Fills both pickers and restores the selections. For a new link, the student matching
        /// DataHelper.SchoolInformation.StudentKey is selected with the first relationship. For an
        /// existing link, the student matching the link's StudentKey is selected along with the
        /// relationship whose code Value equals RelationshipCode, and every control is then
        /// restored from the link.
        /// </summary>
        void LoadStudents()
        {
            _householdStudents = JsonConvert.DeserializeObject<List<HouseholdStudent>>(CrossSettings.Current.GetValueOrDefault("HouseholdStudent", null));

            // Position counter for the relationship scan, reused later for the student index.
            int ndx = 0;
            // Ends as the first non-zero StudentKey seen, replaced by the passed household
            // student's key when one was given.
            int? studentKey = 0;

            foreach (Code codes in _relationshipList)
                RelationshipPicker.Items.Add(codes.Description);

            foreach (var householdStudent in _householdStudents)
            {
                StudentListPicker.Items.Add(householdStudent.StudentKey.ToString() + " - " + householdStudent.Student + Environment.NewLine);
                StudentListPicker.SetValue(ItemsView.ItemsSourceProperty, _householdStudents);

                if (_householdParentContactKey == 0 && householdStudent.StudentKey == DataHelper.SchoolInformation.StudentKey)
                {
                    StudentListPicker.SelectedIndex = _householdStudents.IndexOf(householdStudent);
                    RelationshipPicker.SelectedIndex = 0;
                }else if (householdStudent.StudentKey == _householdParentContactlinks.StudentKey)
                {
                    _selectedStudent = _householdStudents.IndexOf(householdStudent);
                    StudentListPicker.SelectedIndex = _selectedStudent;

                    foreach (Code codes in _relationshipList)
                    {
                        // Example: codes with Values 3, 5 and 7 and a RelationshipCode of 5 select
                        // index 1.
                        if ((int)codes.Value == _householdParentContactlinks.RelationshipCode)
                            RelationshipPicker.SelectedIndex = ndx;

                        ndx += 1;
                    }
                }

                studentKey = studentKey == 0 ? householdStudent.StudentKey : studentKey;
            }

            if (_householdStudentKey > 0)
            {
                // First throws if the passed household student key is not in the list.
                studentKey = _householdStudents.Where(a => a.HouseholdStudentKey == _householdStudentKey).First().StudentKey;
            }
            // An existing link restores every control from the stored values; a new link with no
            // passed student shows the same labels and handlers as LoadRowEmpty.
            if (_householdStudentKey == 0 || _householdParentContactKey > 0)
            {
                if (_householdParentContactKey > 0)
                {
                    // FindIndex returns -1 when the student is missing, which clears the picker
                    // selection, and ElementAtOrDefault then yields null.
                    ndx = _householdStudents.FindIndex(x => x.HouseholdStudentKey == _householdParentContactlinks.HouseholdStudentKey);

                    StudentListPicker.SelectedIndex = ndx;
                    StudentListPicker.SelectedItem = StudentListPicker.Items.ElementAtOrDefault(ndx);
                    PrimaryContact.IsToggled = _householdParentContactlinks.PrimaryContact;
                    LivesWith.IsToggled = _householdParentContactlinks.LivesWith;
                    EmergencyContact.IsToggled = _householdParentContactlinks.EmergencyContact;
                    // A null calling order is shown as index 0.
                    CallingOrderPicker.SelectedIndex = _householdParentContactlinks.CallingOrder == null ? 0 : (int)_householdParentContactlinks.CallingOrder;
                    IsGuardian.IsToggled = _householdParentContactlinks.IsGuardian;
                    CanPickUp.IsToggled = _householdParentContactlinks.CanPickUp;
                    HasCustody.IsToggled = _householdParentContactlinks.HasCustody;
                    Restricted.IsToggled = _householdParentContactlinks.Restricted;
                } else
                {
                    EmergencyContactLabel.IsVisible = true;
                    EmergencyContact.PropertyChanged += Switch_Toggled;
                    EmergencyContact.IsEnabled = true;
                    LivesWith.PropertyChanged += Switch_Toggled;
                    LivesWith.IsEnabled = true;
                    LivesWithNew.PropertyChanged += Switch_Toggled;
                    LivesWithLabel.IsVisible = true;
                    PrimaryContactNew.PropertyChanged += Switch_Toggled;
                    PrimaryContactLabel.IsVisible = true;
                }
            }

            // Subscribed last, so the selections set above do not reach Switch_Toggled through
            // this subscription.
            StudentListPicker.PropertyChanged += Switch_Toggled;
        }
        #region Toolbar Button Transparency
        /// <summary>
        /// Dims an image button to half opacity while it is pressed; Released restores full
        /// opacity.
        /// </summary>
        private void ToolbarButton_Pressed(object sender, EventArgs e) => ((ImageButton)sender).Opacity = .50;

        private void ToolbarButton_Released(object sender, EventArgs e) => ((ImageButton)sender).Opacity = 1;
        #endregion
    }
}
