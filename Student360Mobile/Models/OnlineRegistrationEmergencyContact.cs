/*
 * Holds an emergency contact being edited during online registration, plus the link between that
 * contact and each of its students, as bindable objects that raise PropertyChanged. Each class
 * sends its notifying setters through a private OnPropertyChanged. That method first recomputes a
 * derived colour or id, then raises the event for the name it was given. Setting a derived
 * property re-enters OnPropertyChanged, so one assignment can raise several events, innermost
 * first. Any exception thrown while recomputing is caught and discarded, and the event for the
 * original name is still raised.
 */
using Forms9Patch;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace Student360Mobile.Models
{
    /// <summary>
    /// Each editable field comes as a pair: the stored value (X) and the edited value (XNew).
    /// Setting either half recolours XNewBGColor. It gets EntryBoxBGColor while the two are equal
    /// and IxroliaOrange once they differ. Until one half of a pair is set, its colour keeps the
    /// default Color value.
    /// </summary>
    public class OnlineRegistrationEmergencyContactDetailDTO : INotifyPropertyChanged
    {
        private string _Address;
        private string _AddressNew;
        private string _CallingOrder;
        private string _CallingOrderNew;
        private string _CellPhone;
        private string _CellPhoneNew;
        private string _City;
        private string _CityNew;
        private string _Comment;
        private string _CommentNew;
        private string _DoNotAllowToLeave;
        private string _DoNotAllowToLeaveNew;
        private string _FirstName;
        private string _FirstNameNew;
        private string _HomePhone;
        private string _HomePhoneNew;
        private string _LastName;
        private string _LastNameNew;
        private string _MiddleName;
        private string _MiddleNameNew;
        private string _Relationship;
        private string _RelationshipNew;
        private string _State;
        private string _StateNew;
        private string _WorkPhone;
        private string _WorkPhoneNew;
        private string _ZipCode;
        private string _ZipCodeNew;
        private string _FullDisplayName;
        private Color _AddressNewBGColor;
        private Color _CallingOrderNewBGColor;
        private Color _CellPhoneNewBGColor;
        private Color _CityNewBGColor;
        private Color _CommentNewBGColor;
        private Color _DoNotAllowToLeaveNewBGColor;
        private Color _FirstNameNewBGColor;
        private Color _LastNameNewBGColor;
        private Color _MiddleNameNewBGColor;
        private Color _RelationshipNewBGColor;
        private Color _StateNewBGColor;
        private Color _ZipCodeNewBGColor;
        private Color _HomePhoneNewBGColor;
        private Color _WorkPhoneNewBGColor;
        /// <summary>
        /// The extension pair is declared apart from the other pairs, and its colour field has no
        /// New in its name, so OnPropertyChanged writes WorkPhoneExtBGColor for it.
        /// </summary>
        private string _WorkPhoneExt;
        private string _WorkPhoneExtNew;
        private Color _WorkPhoneExtBGColor;
        /// <summary>
        /// Lookup list and current pick for the relationship picker. Setting the pick copies its Id
        /// into RelationshipNew, which then recolours RelationshipNewBGColor.
        /// </summary>
        private List<LookUpData> _RelationshipList;
        private LookUpData _RelationshipItem;

        /// <summary>
        /// Id and PeopleId are plain auto-properties, so changing them raises no PropertyChanged
        /// and a bound view will not refresh from them.
        /// </summary>
        public int Id { get; set; }
        public int PeopleId { get; set; }
        /// <summary>
        /// Each of these setters stores the value without checking for equality, then calls
        /// OnPropertyChanged with its own name. That recolours the pair before the event goes out,
        /// so setting the same value twice still notifies twice.
        /// </summary>
        public string Address { get { return _Address; } set { _Address = value; OnPropertyChanged("Address"); } }
        /// <summary>
        /// FullDisplayName has no edited twin and no colour, so setting it only raises its own
        /// event.
        /// </summary>
        public string FullDisplayName { get { return _FullDisplayName; } set { _FullDisplayName = value; OnPropertyChanged("FullDisplayName"); } }
        public string AddressNew { get { return _AddressNew; } set { _AddressNew = value; OnPropertyChanged("AddressNew"); } }
        public string CallingOrder { get { return _CallingOrder; } set { _CallingOrder = value; OnPropertyChanged("CallingOrder"); } }
        public string CallingOrderNew { get { return _CallingOrderNew; } set { _CallingOrderNew = value; OnPropertyChanged("CallingOrderNew"); } }
        public string CellPhone { get { return _CellPhone; } set { _CellPhone = value; OnPropertyChanged("CellPhone"); } }
        public string CellPhoneNew { get { return _CellPhoneNew; } set { _CellPhoneNew = value; OnPropertyChanged("CellPhoneNew"); } }
        public string City { get { return _City; } set { _City = value; OnPropertyChanged("City"); } }
        public string CityNew { get { return _CityNew; } set { _CityNew = value; OnPropertyChanged("CityNew"); } }
        public string Comment { get { return _Comment; } set { _Comment = value; OnPropertyChanged("Comment"); } }
        public string CommentNew { get { return _CommentNew; } set { _CommentNew = value; OnPropertyChanged("CommentNew"); } }
        public string DoNotAllowToLeave { get { return _DoNotAllowToLeave; } set { _DoNotAllowToLeave = value; OnPropertyChanged("DoNotAllowToLeave"); } }
        public string DoNotAllowToLeaveNew { get { return _DoNotAllowToLeaveNew; } set { _DoNotAllowToLeaveNew = value; OnPropertyChanged("DoNotAllowToLeaveNew"); } }
        public string FirstName { get { return _FirstName; } set { _FirstName = value; OnPropertyChanged("FirstName"); } }
        public string FirstNameNew { get { return _FirstNameNew; } set { _FirstNameNew = value; OnPropertyChanged("FirstNameNew"); } }
        public string HomePhone { get { return _HomePhone; } set { _HomePhone = value; OnPropertyChanged("HomePhone"); } }
        public string HomePhoneNew { get { return _HomePhoneNew; } set { _HomePhoneNew = value; OnPropertyChanged("HomePhoneNew"); } }
        public string LastName { get { return _LastName; } set { _LastName = value; OnPropertyChanged("LastName"); } }
        public string LastNameNew { get { return _LastNameNew; } set { _LastNameNew = value; OnPropertyChanged("LastNameNew"); } }
        public string MiddleName { get { return _MiddleName; } set { _MiddleName = value; OnPropertyChanged("MiddleName"); } }
        public string MiddleNameNew { get { return _MiddleNameNew; } set { _MiddleNameNew = value; OnPropertyChanged("MiddleNameNew"); } }
        public string Relationship { get { return _Relationship; } set { _Relationship = value; OnPropertyChanged("Relationship"); } }
        public string RelationshipNew { get { return _RelationshipNew; } set { _RelationshipNew = value; OnPropertyChanged("RelationshipNew"); } }
        public string State { get { return _State; } set { _State = value; OnPropertyChanged("State"); } }
        public string StateNew { get { return _StateNew; } set { _StateNew = value; OnPropertyChanged("StateNew"); } }
        public string WorkPhone { get { return _WorkPhone; } set { _WorkPhone = value; OnPropertyChanged("WorkPhone"); } }
        public string WorkPhoneNew { get { return _WorkPhoneNew; } set { _WorkPhoneNew = value; OnPropertyChanged("WorkPhoneNew"); } }
        public string ZipCode { get { return _ZipCode; } set { _ZipCode = value; OnPropertyChanged("ZipCode"); } }
        public string ZipCodeNew { get { return _ZipCodeNew; } set { _ZipCodeNew = value; OnPropertyChanged("ZipCodeNew"); } }
        /// <summary>
        /// WorkPhoneExt and WorkPhoneExtNew drive WorkPhoneExtBGColor, not a
        /// WorkPhoneExtNewBGColor.
        /// </summary>
        public string WorkPhoneExt { get { return _WorkPhoneExt; } set { _WorkPhoneExt = value; OnPropertyChanged("WorkPhoneExt"); } }
        public string WorkPhoneExtNew { get { return _WorkPhoneExtNew; } set { _WorkPhoneExtNew = value; OnPropertyChanged("WorkPhoneExtNew"); } }
        /// <summary>
        /// Each linked student carries its own tick, relationship and colours. This is an
        /// auto-property, so replacing the sequence raises no event.
        /// </summary>
        public IEnumerable<OnlineRegistrationEmergencyContactToStudentDTO> AssociatedStudents { get; set; }

        /// <summary>
        /// Replacing the list only raises its own event. It leaves RelationshipItem and
        /// RelationshipNew unchanged.
        /// </summary>
        public List<LookUpData> RelationshipList { get { return _RelationshipList; } set { _RelationshipList = value; OnPropertyChanged("RelationshipList"); } }
        /// <summary>
        /// Setting this runs a chain: OnPropertyChanged("RelationshipItem") sets RelationshipNew,
        /// whose setter recolours RelationshipNewBGColor. Events therefore arrive as
        /// RelationshipNewBGColor, RelationshipNew, then RelationshipItem.
        /// </summary>
        public LookUpData RelationshipItem { get { return _RelationshipItem; } set { _RelationshipItem = value; OnPropertyChanged("RelationshipItem"); } }

        /// <summary>
        /// The colour setters also go through OnPropertyChanged, but no branch there matches their
        /// names. They only raise their own event, which is what keeps the recolouring from
        /// looping.
        /// </summary>
        public Color AddressNewBGColor { get { return _AddressNewBGColor; } set { _AddressNewBGColor = value; OnPropertyChanged("AddressNewBGColor"); } }
        public Color CallingOrderNewBGColor { get { return _CallingOrderNewBGColor; } set { _CallingOrderNewBGColor = value; OnPropertyChanged("CallingOrderNewBGColor"); } }
        public Color CellPhoneNewBGColor { get { return _CellPhoneNewBGColor; } set { _CellPhoneNewBGColor = value; OnPropertyChanged("CellPhoneNewBGColor"); } }
        public Color CityNewBGColor { get { return _CityNewBGColor; } set { _CityNewBGColor = value; OnPropertyChanged("CityNewBGColor"); } }
        public Color CommentNewBGColor { get { return _CommentNewBGColor; } set { _CommentNewBGColor = value; OnPropertyChanged("CommentNewBGColor"); } }
        public Color DoNotAllowToLeaveNewBGColor { get { return _DoNotAllowToLeaveNewBGColor; } set { _DoNotAllowToLeaveNewBGColor = value; OnPropertyChanged("DoNotAllowToLeaveNewBGColor"); } }
        public Color FirstNameNewBGColor { get { return _FirstNameNewBGColor; } set { _FirstNameNewBGColor = value; OnPropertyChanged("FirstNameNewBGColor"); } }
        public Color LastNameNewBGColor { get { return _LastNameNewBGColor; } set { _LastNameNewBGColor = value; OnPropertyChanged("LastNameNewBGColor"); } }
        public Color MiddleNameNewBGColor { get { return _MiddleNameNewBGColor; } set { _MiddleNameNewBGColor = value; OnPropertyChanged("MiddleNameNewBGColor"); } }
        public Color RelationshipNewBGColor { get { return _RelationshipNewBGColor; } set { _RelationshipNewBGColor = value; OnPropertyChanged("RelationshipNewBGColor"); } }
        public Color WorkPhoneNewBGColor { get { return _WorkPhoneNewBGColor; } set { _WorkPhoneNewBGColor = value; OnPropertyChanged("WorkPhoneNewBGColor"); } }
        public Color StateNewBGColor { get { return _StateNewBGColor; } set { _StateNewBGColor = value; OnPropertyChanged("StateNewBGColor"); } }
        public Color ZipCodeNewBGColor { get { return _ZipCodeNewBGColor; } set { _ZipCodeNewBGColor = value; OnPropertyChanged("ZipCodeNewBGColor"); } }
        public Color HomePhoneNewBGColor { get { return _HomePhoneNewBGColor; } set { _HomePhoneNewBGColor = value; OnPropertyChanged("HomePhoneNewBGColor"); } }
        public Color WorkPhoneExtBGColor { get { return _WorkPhoneExtBGColor; } set { _WorkPhoneExtBGColor = value; OnPropertyChanged("WorkPhoneExtBGColor"); } }


        /// <summary>
        /// RemoveContact is an auto-property, so toggling it raises no PropertyChanged.
        /// </summary>
        public bool RemoveContact { get; set; }

        /// <summary>
        /// Every caller passes the name explicitly, so the CallerMemberName default is never used
        /// here. The branches are checked in order, and at most one runs per call.
        /// </summary>
        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // If anything in a branch throws, the empty catch below discards it, and the event for
            // propertyName is still raised at the end.
            try
            {
                // String == is ordinal and case-sensitive. For example, Address "12 Oak Rd" and
                // AddressNew "12 Oak Rd" give EntryBoxBGColor, while editing AddressNew to "12 oak
                // rd" gives IxroliaOrange. Typing the stored text back restores EntryBoxBGColor,
                // so the colour tracks a difference from the stored value, not whether an edit
                // happened.
                if (propertyName == "Address" || propertyName == "AddressNew")
                {
                    AddressNewBGColor = Address == AddressNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "CallingOrder" || propertyName == "CallingOrderNew")
                {
                    CallingOrderNewBGColor = CallingOrder == CallingOrderNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "CellPhone" || propertyName == "CellPhoneNew")
                {
                    // Phones are compared as raw text, so adding or removing a dash or space
                    // counts as a change.
                    CellPhoneNewBGColor = CellPhone == CellPhoneNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "City" || propertyName == "CityNew")
                {
                    CityNewBGColor = City == CityNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "Comment" || propertyName == "CommentNew")
                {
                    // Null and the empty string are not equal under ==, so a stored null against
                    // an edited "" shows IxroliaOrange.
                    CommentNewBGColor = Comment == CommentNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "DoNotAllowToLeave" || propertyName == "DoNotAllowToLeaveNew")
                {
                    // Only this pair is compared case-insensitively, so "Yes" against "yes" keeps
                    // EntryBoxBGColor. Two nulls count as equal, and null against a value counts
                    // as a change.
                    DoNotAllowToLeaveNewBGColor = DoNotAllowToLeave?.ToLower() == DoNotAllowToLeaveNew?.ToLower() ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "FirstName" || propertyName == "FirstNameNew")
                {
                    FirstNameNewBGColor = FirstName == FirstNameNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "LastName" || propertyName == "LastNameNew")
                {
                    LastNameNewBGColor = LastName == LastNameNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "MiddleName" || propertyName == "MiddleNameNew")
                {
                    MiddleNameNewBGColor = MiddleName == MiddleNameNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "Relationship" || propertyName == "RelationshipNew")
                {
                    // This branch is reached both from direct edits of RelationshipNew and from
                    // the RelationshipItem branch below, which sets RelationshipNew.
                    RelationshipNewBGColor = Relationship == RelationshipNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "WorkPhone" || propertyName == "WorkPhoneNew")
                {
                    WorkPhoneNewBGColor = WorkPhone == WorkPhoneNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "WorkPhoneExt" || propertyName == "WorkPhoneExtNew")
                {
                    // Unlike the other pairs, this writes WorkPhoneExtBGColor.
                    WorkPhoneExtBGColor = WorkPhoneExt == WorkPhoneExtNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "State" || propertyName == "StateNew")
                {
                    StateNewBGColor = State == StateNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "ZipCode" || propertyName == "ZipCodeNew")
                {
                    ZipCodeNewBGColor = ZipCode == ZipCodeNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "HomePhone" || propertyName == "HomePhoneNew")
                {
                    HomePhoneNewBGColor = HomePhone == HomePhoneNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "RelationshipItem")
                {
                    // A null RelationshipItem throws here, and the catch swallows it.
                    // RelationshipNew keeps its old value, and only the RelationshipItem event is
                    // raised.
                    RelationshipNew = RelationshipItem.Id;
                }
            }
            catch (Exception)
            {
            }

            // The event is raised after the recolouring, so a handler for AddressNew already sees
            // the updated AddressNewBGColor. The null-conditional call does nothing when there are
            // no subscribers.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)); ;
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
    /// <summary>
    /// Links one student to the contact. It holds a tick, the StudentAllowToLeave flag and a
    /// relationship type, each as a stored and an edited value whose difference drives a colour.
    /// Every property here notifies, and ticking a student can preselect a relationship from
    /// ParentRelation.
    /// </summary>
    public class OnlineRegistrationEmergencyContactToStudentDTO : INotifyPropertyChanged
    {
        /// <summary>
        /// The Relationship text pair has no colour branch. The relationship colour follows
        /// RelationshipTypeId and RelationshipTypeIdNew instead.
        /// </summary>
        private string _Relationship;
        private string _RelationshipNew;
        private string _StudentName;
        private Color _StudentCheckedBGColor;
        private Color _LivesWithBGColor;
        private Color _RelationshipBGColor;
        private int _PeopleId;
        private int _StudentId;
        private int _RelationshipTypeIdNew;
        private int _RelationshipTypeId;
        /// <summary>
        /// ParentRelation is the relationship type id that OnPropertyChanged preselects when the
        /// student becomes ticked. A value of 0 or below turns that off.
        /// </summary>
        private int _ParentRelation;
        private int _EmergencyContactId;
        private bool _StudentCheckedNew;
        private bool _StudentChecked;
        /// <summary>
        /// These back StudentAllowToLeave and StudentAllowToLeaveNew, and LivesWithBGColor is their
        /// colour.
        /// </summary>
        private bool _LivesWithNew;
        private bool _LivesWith;
        private LookUpData _RelationshipItem;
        private List<LookUpData> _RelationshipList;


        public string StudentName { get { return _StudentName; } set { _StudentName = value; OnPropertyChanged("StudentName"); } }
        public int PeopleId { get { return _PeopleId; } set { _PeopleId = value; OnPropertyChanged("PeopleId"); } }
        public int StudentId { get { return _StudentId; } set { _StudentId = value; OnPropertyChanged("StudentId"); } }
        public int EmergencyContactId { get { return _EmergencyContactId; } set { _EmergencyContactId = value; OnPropertyChanged("EmergencyContactId"); } }
        public bool StudentChecked { get { return _StudentChecked; } set { _StudentChecked = value; OnPropertyChanged("StudentChecked"); } }
        // The tick's binding writes its value back when the row is shown; the same value again is no tick, so it keeps the relationship picked.
        public bool StudentCheckedNew { get { return _StudentCheckedNew; } set { if (_StudentCheckedNew == value) return; _StudentCheckedNew = value; OnPropertyChanged("StudentCheckedNew"); } }
        /// <summary>
        /// StudentAllowToLeave reads and writes _LivesWith, and its New twin uses _LivesWithNew.
        /// </summary>
        public bool StudentAllowToLeave { get { return _LivesWith; } set { _LivesWith = value; OnPropertyChanged("StudentAllowToLeave"); } }
        public bool StudentAllowToLeaveNew { get { return _LivesWithNew; } set { _LivesWithNew = value; OnPropertyChanged("StudentAllowToLeaveNew"); } }
        public string Relationship { get { return _Relationship; } set { _Relationship = value; OnPropertyChanged("Relationship"); } }
        public string RelationshipNew { get { return _RelationshipNew; } set { _RelationshipNew = value; OnPropertyChanged("RelationshipNew"); } }
        public Color LivesWithBGColor { get { return _LivesWithBGColor; } set { _LivesWithBGColor = value; OnPropertyChanged("LivesWithBGColor"); } }
        /// <summary>
        /// Changing ParentRelation only raises its event. The preselection runs only when
        /// StudentCheckedNew turns true, so an already ticked row is not updated.
        /// </summary>
        public int ParentRelation { get { return _ParentRelation; } set { _ParentRelation = value; OnPropertyChanged("ParentRelation"); } }
        /// <summary>
        /// Setting the picked item converts its Id into RelationshipTypeIdNew, which then recolours
        /// RelationshipBGColor.
        /// </summary>
        public LookUpData RelationshipItemChild { get { return _RelationshipItem; } set { _RelationshipItem = value; OnPropertyChanged("RelationshipItemChild"); } }
        /// <summary>
        /// Must be set before a tick for the preselection to find anything. While it is null, the
        /// lookup throws and the catch leaves the pick unset.
        /// </summary>
        public List<LookUpData> RelationshipList { get { return _RelationshipList; } set { _RelationshipList = value; OnPropertyChanged("RelationshipList"); } }
        public Color RelationshipBGColor { get { return _RelationshipBGColor; } set { _RelationshipBGColor = value; OnPropertyChanged("RelationshipBGColor"); } }
        public Color StudentCheckedBGColor { get { return _StudentCheckedBGColor; } set { _StudentCheckedBGColor = value; OnPropertyChanged("StudentCheckedBGColor"); } }
        /// <summary>
        /// Defaults to 0 until something sets it, so a stored id of 2 with no pick yet shows
        /// IxroliaOrange.
        /// </summary>
        public int RelationshipTypeIdNew { get { return _RelationshipTypeIdNew; } set { _RelationshipTypeIdNew = value; OnPropertyChanged("RelationshipTypeIdNew"); } }
        public int RelationshipTypeId { get { return _RelationshipTypeId; } set { _RelationshipTypeId = value; OnPropertyChanged("RelationshipTypeId"); } }

        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            try
            {
                if (propertyName == "StudentAllowToLeave" || propertyName == "StudentAllowToLeaveNew")
                {
                    // For example, stored true and edited false gives IxroliaOrange, and setting
                    // the edited value back to true restores EntryBoxBGColor.
                    LivesWithBGColor = StudentAllowToLeave == StudentAllowToLeaveNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "RelationshipTypeIdNew" || propertyName == "RelationshipTypeId")
                {
                    // The two ids are compared as ints. For example, RelationshipTypeId 3 against
                    // RelationshipTypeIdNew 3 gives EntryBoxBGColor.
                    RelationshipBGColor = RelationshipTypeId == RelationshipTypeIdNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "StudentChecked" || propertyName == "StudentCheckedNew")
                {
                    // Paints the tick's background when the edited tick differs from the stored
                    // one.
                    StudentCheckedBGColor = StudentChecked == StudentCheckedNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "RelationshipItemChild")
                {
                    // An Id of "3" becomes 3, and a null item becomes 0. A non-numeric Id makes
                    // Convert.ToInt32 throw FormatException, which is caught, so
                    // RelationshipTypeIdNew keeps its old value.
                    RelationshipTypeIdNew = RelationshipItemChild != null ? Convert.ToInt32(RelationshipItemChild.Id) : 0;
                }

                // This is a separate if, not another else-if, so it runs after the StudentChecked
                // branch has already recoloured the tick. With the setter's equality guard, it
                // fires only when the tick actually changes to true. Unticking leaves the current
                // pick in place.
                if (propertyName == "StudentCheckedNew" && StudentCheckedNew && ParentRelation > 0)
                {
                    // With ParentRelation 4, this picks the item whose Id is "4". That sets
                    // RelationshipTypeIdNew to 4 and recolours RelationshipBGColor. When nothing
                    // matches, FirstOrDefault yields null and RelationshipTypeIdNew becomes 0.
                    RelationshipItemChild = RelationshipList.Where(o => o.Id == ParentRelation.ToString()).FirstOrDefault();
                }
            }
            catch (Exception)
            {
            }

            // Raised last, after any nested events from the recolouring or preselection above.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)); ;
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
