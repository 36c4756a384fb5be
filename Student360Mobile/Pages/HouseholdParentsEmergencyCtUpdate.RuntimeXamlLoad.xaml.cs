/*
 * Builds the emergency-contact editing page's view tree from its XAML markup at run time, then
 * binds each named element in that tree to a field of the page class. Other code in the partial
 * class can then reach the toolbar buttons, header labels, the layout grid, single grid rows, and
 * the label, entry and picker controls through those fields. Control runs one way: the markup is
 * loaded into this instance first, and only after that are names resolved against the page's name
 * scope. The fields are shared state that is written once here and read by the rest of the class.
 */
namespace Student360Mobile.Pages {
    
    
    public partial class HouseholdParentsEmergencyCtUpdate : global::Xamarin.Forms.ContentPage {
        
        /// <summary>
        /// Fills the page from markup at run time. It must run before any code reads the fields it
        /// assigns, because until then each field holds its default null value.
        /// </summary>
        private void __InitComponentRuntime() {
            // Parses the XAML tied to this page type and applies it to this instance. This creates
            // the child elements and registers their x:Name values in the page's name scope. Every
            // FindByName call below depends on that scope, so this line has to come first.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::Student360Mobile.Pages.HouseholdParentsEmergencyCtUpdate));
            // Each lookup passes the element's x:Name as a string, and both that string and the
            // type argument must match the markup, because the compiler cannot check either. If an
            // element is renamed in the XAML, the effect shows up in this lookup, not at the later
            // point where the field is used.
            this.ToolBarGrid = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "ToolBarGrid");
            this.ToolbarBackButton = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "ToolbarBackButton");
            this.ToolbarSaveButton = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "ToolbarSaveButton");
            this.ToolbarResetButton = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "ToolbarResetButton");
            this.DeleteEmergencyContact = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "DeleteEmergencyContact");
            this.HeaderLine1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "HeaderLine1");
            this.HeaderLine2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "HeaderLine2");
            this.EmergencyInfoStack = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "EmergencyInfoStack");
            // RowDefinition is not a visual element, yet it can carry an x:Name and be found the
            // same way. Holding it as a field gives code a direct handle on a row's Height without
            // walking the grid's RowDefinitions collection.
            this.rowFirstName = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.RowDefinition>(this, "rowFirstName");
            this.rowMiddleName = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.RowDefinition>(this, "rowMiddleName");
            this.rowLastName = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.RowDefinition>(this, "rowLastName");
            this.rowCallingOrder = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.RowDefinition>(this, "rowCallingOrder");
            this.rowRelationShip = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.RowDefinition>(this, "rowRelationShip");
            this.rowPhoneHome = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.RowDefinition>(this, "rowPhoneHome");
            this.rowPhoneCell = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.RowDefinition>(this, "rowPhoneCell");
            this.rowPhoneWork = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.RowDefinition>(this, "rowPhoneWork");
            this.rowPhoneWorkExt = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.RowDefinition>(this, "rowPhoneWorkExt");
            this.rowAddress = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.RowDefinition>(this, "rowAddress");
            this.rowCity = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.RowDefinition>(this, "rowCity");
            this.rowState = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.RowDefinition>(this, "rowState");
            this.rowZipCode = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.RowDefinition>(this, "rowZipCode");
            this.rowComments = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.RowDefinition>(this, "rowComments");
            this.rowAllowLeaveStudent = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.RowDefinition>(this, "rowAllowLeaveStudent");
            this.rowAssociatedStudents = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.RowDefinition>(this, "rowAssociatedStudents");
            this.rowAssociatedStudents1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.RowDefinition>(this, "rowAssociatedStudents1");
            // From here on, labels and their inputs are fetched in pairs, a Label followed by the
            // control it names. A change to one side of a pair in the markup usually needs the
            // matching change to the other.
            this.FirstNameLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "FirstNameLabel");
            // Every input except the relationship picker is resolved as the project's BaseEntry
            // type instead of a plain Xamarin.Forms control. The type argument must name that
            // custom class for the lookup to return the control as that type.
            this.FirstName = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Student360Mobile.CustomControls.BaseEntry>(this, "FirstName");
            this.MiddleNameLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "MiddleNameLabel");
            this.MiddleName = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Student360Mobile.CustomControls.BaseEntry>(this, "MiddleName");
            this.LastNameLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "LastNameLabel");
            this.LastName = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Student360Mobile.CustomControls.BaseEntry>(this, "LastName");
            this.CallingOrderLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "CallingOrderLabel");
            this.CallingOrder = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Student360Mobile.CustomControls.BaseEntry>(this, "CallingOrder");
            this.RelationshipLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "RelationshipLabel");
            // The relationship field is the one input resolved as a Picker. Code reading it works
            // with a selected index or item rather than entry text.
            this.RelationshipPicker = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Picker>(this, "RelationshipPicker");
            this.PhoneHomeLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "PhoneHomeLabel");
            this.PhoneHome = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Student360Mobile.CustomControls.BaseEntry>(this, "PhoneHome");
            this.PhoneCellLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "PhoneCellLabel");
            this.PhoneCell = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Student360Mobile.CustomControls.BaseEntry>(this, "PhoneCell");
            this.PhoneWorkLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "PhoneWorkLabel");
            this.PhoneWork = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Student360Mobile.CustomControls.BaseEntry>(this, "PhoneWork");
            this.PhoneWorkExtLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "PhoneWorkExtLabel");
            this.PhoneWorkExt = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Student360Mobile.CustomControls.BaseEntry>(this, "PhoneWorkExt");
            this.AddressLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "AddressLabel");
            this.Address = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Student360Mobile.CustomControls.BaseEntry>(this, "Address");
            this.CityLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "CityLabel");
            this.City = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Student360Mobile.CustomControls.BaseEntry>(this, "City");
            this.StateLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "StateLabel");
            this.State = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Student360Mobile.CustomControls.BaseEntry>(this, "State");
            this.ZipLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "ZipLabel");
            this.Zip = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Student360Mobile.CustomControls.BaseEntry>(this, "Zip");
            this.CommentLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "CommentLabel");
            this.Comment = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Student360Mobile.CustomControls.BaseEntry>(this, "Comment");
            // The last lookup is a header label with no input paired after it, and it closes the
            // set of named elements this method resolves.
            this.AssociateStudentHeader = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "AssociateStudentHeader");
        }
    }
}
