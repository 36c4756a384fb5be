/*
 * Describes one field or object on a registration form. It holds the field's kind, its
 * user-defined field link, its label and value strings, and its layout (sequence, width, indent,
 * spacing, new line). It also holds a parent link, help text, an attached file and numeric limits.
 * Only IsHidden and IsDisable notify bindings through PropertyChanged, so a field can be hidden or
 * locked on screen while the other values are read as plain data.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Student360Mobile.Models
{
    public class OnlineRegistrationCustomFormObjectsDTO : INotifyPropertyChanged
    {
        /// <summary>
        /// These are the backing fields for the two notifying properties; writing them directly
        /// would skip the PropertyChanged event.
        /// </summary>
        private bool _IsHidden;
        private bool _IsDisable;

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public int Id { get; set; }
        public int ObjectType { get; set; }
        public int UserDefinedFieldId { get; set; }
        public int UserDefinedFieldType { get; set; }
        public string FieldDescription { get; set; }
        public string FieldValue { get; set; }
        public string FieldValue2 { get; set; }
        public bool Required { get; set; }
        public bool ExtraVerticalSpace { get; set; }
        public int Sequence { get; set; }
        public int Width { get; set; }
        public int LeftIndent { get; set; }
        public int AdditionalVerticalSpace { get; set; }
        public bool OnNewLine { get; set; }
        public int ParentId { get; set; }
        public string ParentObjectData { get; set; }
        public string HelpText { get; set; }
        public int AttachmentId { get; set; }
        public string AttachmentFileName { get; set; }
        public string AttachmentFileBase64 { get; set; }
        public string AttachmentFileMimeType { get; set; }

        public int FieldLength { get; set; }
        public int Height { get; set; }
        public string UserDefinedFieldValue { get; set; }
        
        
        /// <summary>
        /// StartRange, EndRange and DecimalPrecision are nullable, so null marks an absent limit
        /// rather than 0.
        /// </summary>
        public Decimal? StartRange { get; set; }
        public Decimal? EndRange { get; set; }
        

        public string FieldType { get; set; }
        public int? DecimalPrecision { get; set; }

        public bool IsHidden
        {
            get { return _IsHidden; }
            set
            {
                // The field is stored before the event fires, so handlers reading IsHidden see the
                // new value. The event fires even when the value is unchanged.
                _IsHidden = value;
                OnPropertyChanged("IsHidden");

            }
        }

        public bool IsDisable
        {
            get { return _IsDisable; }
            set
            {
                _IsDisable = value;
                OnPropertyChanged("IsDisable");

            }
        }
    }
}
