/*
 * Holds one family member's registration data and raises change notifications for part of it. Only
 * the six POBoxAddress properties go through backing fields and call OnPropertyChanged. The rest
 * are auto-properties, so a bound view picks up their changes only when it reads them again. Home
 * and mailing addresses are each split into type, PO box, house number, direction, street, street
 * type, apartment, city, state, two zip parts and county. A matching LastChange member exists for
 * each of those parts and for SameAsPrimaryResidence.
 */
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class FamilyRegistrationDTO : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// A transfer object that's used when sending new family info.
        /// </summary>
        public int Id { get; set; }
        public int MemberId { get; set; }

        public int YearId { get; set; }

        public string FirstName { get; set; }

        public string MiddleName { get; set; }

        public string LastName { get; set; }

        public string ParentType { get; set; }

        public bool IsGuardian { get; set; }

        public bool CanPickStudent { get; set; }

        public bool CustodyAllowed { get; set; }

        /// <summary>
        /// An int, not a flag, unlike the neighbouring boolean contact settings.
        /// </summary>
        public int StudentResidesWith { get; set; }

        public bool IsEmergencyContact { get; set; }

        public string EmrgSeqNo { get; set; }

        public string ECPhone { get; set; }

        public string CompanyName { get; set; }

        public string PrimaryLanguage { get; set; }

        public string ReportsLanguage { get; set; }

        public string HomePhone { get; set; }

        public bool UnlistedHomePhone { get; set; }

        public string WorkPhone { get; set; }

        public string WorkPhoneExt { get; set; }

        public string CellPhone { get; set; }

        public string OtherPhone { get; set; }

        public string Email { get; set; }

        public string HomeAddressType { get; set; }

        public string HomePOBOXNum { get; set; }

        public string HomeHouseNumber { get; set; }

        public string HomeDirection { get; set; }

        public string HomeStreet { get; set; }

        public string HomeStreetType { get; set; }

        public string HomeAptBldNo { get; set; }

        public string HomeCity { get; set; }

        public string HomeState { get; set; }

        public string HomeZipCode { get; set; }

        public string HomeZipCode2 { get; set; }

        public string HomeCounty { get; set; }

        /// <summary>
        /// A flag only; setting it copies nothing from the home fields into the mailing fields.
        /// </summary>
        public bool SameAsPrimaryResidence { get; set; }

        public string MailingAddressType { get; set; }

        public string MailingPOBOXNum { get; set; }

        public string MailingHouseNumber { get; set; }

        public string MailingDirection { get; set; }

        public string MailingStreet { get; set; }

        public string MailingStreetType { get; set; }

        public string MailingAptBldNo { get; set; }

        public string MailingCity { get; set; }

        public string MailingState { get; set; }

        public string MailingZipCode { get; set; }

        public string MailingZipCode2 { get; set; }

        public string MailingCounty { get; set; }

        /// <summary>
        /// Each LastChange value is stored on its own; no setter here updates it when the matching
        /// address part changes.
        /// </summary>
        public string HomeAddressTypeLastChange { get; set; }
        public string HomePOBOXNumLastChange { get; set; }
        public string HomeHouseNumberLastChange { get; set; }
        public string HomeDirectionLastChange { get; set; }
        public string HomeStreetLastChange { get; set; }
        public string HomeStreetTypeLastChange { get; set; }
        public string HomeAptBldNoLastChange { get; set; }
        public string HomeCityLastChange { get; set; }
        public string HomeStateLastChange { get; set; }
        public string HomeZipCodeLastChange { get; set; }
        public string HomeZipCode2LastChange { get; set; }
        public string HomeCountyLastChange { get; set; }
        public bool SameAsPrimaryResidenceLastChange { get; set; }
        public string MailingAddressTypeLastChange { get; set; }
        public string MailingPOBOXNumLastChange { get; set; }
        public string MailingHouseNumberLastChange { get; set; }
        public string MailingDirectionLastChange { get; set; }
        public string MailingStreetLastChange { get; set; }
        public string MailingStreetTypeLastChange { get; set; }
        public string MailingAptBldNoLastChange { get; set; }
        public string MailingCityLastChange { get; set; }
        public string MailingStateLastChange { get; set; }
        public string MailingZipCodeLastChange { get; set; }
        public string MailingZipCode2LastChange { get; set; }
        public string MailingCountyLastChange { get; set; }
        public string AyIdentifier { get; set; }

        /// <summary>
        /// Language is an int, while PrimaryLanguage, ReportsLanguage and LanguageAtHome are
        /// strings; no conversion between them happens here.
        /// </summary>
        public int Language { get; set; }

        public string Status { get; set; }

        public string MaritalStatus { get; set; }

        public string WorkEmailAddress { get; set; }

        /// <summary>
        /// Separate from HomePhone; nothing here keeps the three home phone members in step.
        /// </summary>
        public string HomePhone1 { get; set; }
        public string HomePhone2 { get; set; }

        public string LanguageAtHome { get; set; }

        public bool SendMailingsInSpanish { get; set; }

        /// <summary>
        /// Backing field for POBoxAddressLine1; the five similar pairs below follow the same
        /// pattern.
        /// </summary>
        private string _POBoxAddressLine1;
        public string POBoxAddressLine1 
        { 
            get
            {
                return _POBoxAddressLine1;
            } 
            set
            {
                _POBoxAddressLine1 = value;
                // Raised on every set, even when the new value equals the old one.
                // CallerMemberName fills in the property name, so this call reports
                // POBoxAddressLine1 without passing it.
                OnPropertyChanged();
            }
        }

        private string _POBoxAddressLine2;
        public string POBoxAddressLine2 
        { 
            get
            {
                return _POBoxAddressLine2;
            } 
            set
            {
                _POBoxAddressLine2 = value;
                OnPropertyChanged();
            }
        }
        private string _POBoxAddressLine3;
        public string POBoxAddressLine3
        { 
            get
            {
                return _POBoxAddressLine3;
            } 
            set
            {
                _POBoxAddressLine3 = value;
                OnPropertyChanged();
            }
        }

        private string _POBoxAddressCity;
        public string POBoxAddressCity
        { 
            get
            {
                return _POBoxAddressCity;
            } 
            set
            {
                _POBoxAddressCity = value;
                OnPropertyChanged();
            }
        }

        private string _POBoxAddressState;
        public string POBoxAddressState
        { 
            get
            {
                return _POBoxAddressState;
            } 
            set
            {
                _POBoxAddressState = value;
                OnPropertyChanged();
            }
        }

        private string _POBoxAddressZip;
        public string POBoxAddressZip
        { 
            get
            {
                return _POBoxAddressZip;
            } 
            set
            {
                _POBoxAddressZip = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The LookUpData lists and selected items are plain auto-properties; nothing here writes a
        /// selected item back into MaritalStatus or any other string member.
        /// </summary>
        public List<LookUpData> MaritalStatusList { get; set; }

        public LookUpData MaritalStatusItem { get; set; }

        public List<LookUpData> RelationshipList { get; set; }

        public LookUpData RelationshipItem { get; set; }

        /// <summary>
        /// Only the POBoxAddress setters raise this event; subscribers receive the sender and the
        /// changed property's name.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Checks for subscribers first, so a set does nothing extra when none are attached.
        /// Otherwise it builds the event args from propertyName; for example, setting
        /// POBoxAddressZip raises PropertyChanged with PropertyName "POBoxAddressZip".
        /// </summary>
        void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
