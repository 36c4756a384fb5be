/*
 * Models a family's non-resident parents at three levels. The family DTO holds detail records, and
 * each detail holds a list of parents. Detail and parent records keep each original value beside a
 * matching "New" value that is edited. Only the parent list entries raise PropertyChanged, for
 * their New values, their relationship pick and their background colors, so a page can change an
 * edited value or restyle a field while it is shown.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Student360Mobile.Models
{
    public class OnlineRegistrationNonResidentParentsDTO
    {
        public int FamilyId { get; set; }
        public bool Status { get; set; }
        public List<OnlineRegistrationNonResidentParentDetailDTO> OnlineRegistrationNonResidentParentDetail { get; set; } = new List<OnlineRegistrationNonResidentParentDetailDTO>();
    }

    public class OnlineRegistrationNonResidentParentDetailDTO : ParentPortalDataUpdateNonResidentParentDetailDTO
    {
        public List<OnlineRegistrationNonResidentParentListDTO> OnlineRegistrationNonResidentParentList { get; set; } = new List<OnlineRegistrationNonResidentParentListDTO>();
        public string Parent1Name { get; set; }
        public string Parent2Name { get; set; }
        public string ProperMailingName { get; set; }
        public bool RemoveContact { get; set; }
        /// <summary>
        /// Each mailing preference comes as a pair: the plain value and its New counterpart that is
        /// edited.
        /// </summary>
        public bool SendMailingsInSpanish { get; set; }
        public bool SendMailingsInSpanishNew { get; set; }
        public bool RequestMailings { get; set; }
        public bool RequestMailingsNew { get; set; }
        public Color HomePhone1NewBGColor { get; set; }
        public Color HomePhone2NewBGColor { get; set; }
    }

    public class OnlineRegistrationNonResidentParentListDTO : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the notifying properties below. MiddleNameNew and EmployerNew have no
        /// matching color field.
        /// </summary>
        string _FirstNameNew, _MiddleNameNew, _LastNameNew, _RelationshipNew, _WorkPhoneNew, _CellPhoneNew, _EmailAddressNew, _WorkEmailAddressNew, _EmployerNew;
        Color _FirstNameNewBGColor, _LastNameNewBGColor, _RelationshipNewBGColor, _WorkEmailAddressNewBGColor, _EmailAddressNewBGColor, _WorkPhoneNewBGColor, _CellPhoneNewBGColor;
        LookUpData _RelationshipItem;

        public int Id { get; set; }
        public int PeopleId { get; set; }
        public int Sequence { get; set; }
        /// <summary>
        /// The original values are plain auto-properties with no notification, unlike their New
        /// counterparts.
        /// </summary>
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string Relationship { get; set; }
        public string WorkPhone { get; set; }
        public string CellPhone { get; set; }
        public string EmailAddress { get; set; }
        public string WorkEmailAddress { get; set; }
        public string Employer { get; set; }
        public string FirstNameNew { get { return _FirstNameNew; } set { _FirstNameNew = value; OnPropertyChanged(); } }
        public string MiddleNameNew { get { return _MiddleNameNew; } set { _MiddleNameNew = value; OnPropertyChanged(); } }
        public string LastNameNew { get { return _LastNameNew; } set { _LastNameNew = value; OnPropertyChanged(); } }
        public string RelationshipNew { get { return _RelationshipNew; } set { _RelationshipNew = value; OnPropertyChanged(); } }
        public string WorkPhoneNew { get { return _WorkPhoneNew; } set { _WorkPhoneNew = value; OnPropertyChanged(); } }
        public string CellPhoneNew { get { return _CellPhoneNew; } set { _CellPhoneNew = value; OnPropertyChanged(); } }
        public string EmailAddressNew { get { return _EmailAddressNew; } set { _EmailAddressNew = value; OnPropertyChanged(); } }
        public string WorkEmailAddressNew { get { return _WorkEmailAddressNew; } set { _WorkEmailAddressNew = value; OnPropertyChanged(); } }
        public string EmployerNew { get { return _EmployerNew; } set { _EmployerNew = value; OnPropertyChanged(); } }
        /// <summary>
        /// Has no initializer, so it stays null until the list of relationship choices is assigned.
        /// </summary>
        public List<LookUpData> RelationshipList { get; set; }
        /// <summary>
        /// Writes the chosen item's Id into RelationshipNew, or "0" when the pick is cleared. That
        /// raises a RelationshipNew change first and then the RelationshipItem change. Assigning
        /// RelationshipNew directly does not update RelationshipItem.
        /// </summary>
        public LookUpData RelationshipItem { get { return _RelationshipItem; } set { _RelationshipItem = value; RelationshipNew = value == null ? "0" : value.Id; OnPropertyChanged(); } }
        public Color FirstNameNewBGColor { get { return _FirstNameNewBGColor; } set { _FirstNameNewBGColor = value; OnPropertyChanged(); } }
        public Color LastNameNewBGColor { get { return _LastNameNewBGColor; } set { _LastNameNewBGColor = value; OnPropertyChanged(); } }
        public Color RelationshipNewBGColor { get { return _RelationshipNewBGColor; } set { _RelationshipNewBGColor = value; OnPropertyChanged(); } }
        public Color WorkEmailAddressNewBGColor { get { return _WorkEmailAddressNewBGColor; } set { _WorkEmailAddressNewBGColor = value; OnPropertyChanged(); } }
        public Color EmailAddressNewBGColor { get { return _EmailAddressNewBGColor; } set { _EmailAddressNewBGColor = value; OnPropertyChanged(); } }
        public Color WorkPhoneNewBGColor { get { return _WorkPhoneNewBGColor; } set { _WorkPhoneNewBGColor = value; OnPropertyChanged(); } }
        public Color CellPhoneNewBGColor { get { return _CellPhoneNewBGColor; } set { _CellPhoneNewBGColor = value; OnPropertyChanged(); } }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the calling property's name, so each setter raises a change
        /// for its own property.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
