/*
 * Holds one choice in a user-defined lookup list, with its description, order and default flag.
 * Bindings can hide or disable it through IsHidden and IsDisable, the only properties that raise
 * PropertyChanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Student360Mobile.Models
{
    public class OnlineRegistrationUserDefinedLookupDTO : INotifyPropertyChanged
    {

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


        /// <summary>
        /// Id is a string here, unlike the int Id on the other registration DTOs, while
        /// UserDefinedFieldId stays an int.
        /// </summary>
        public string Id { get; set; }
        public int UserDefinedFieldId { get; set; }
        public string Description { get; set; }
        public int Sequence { get; set; }
        public bool IsDefault { get; set; }

        public bool IsHidden
        {
            get { return _IsHidden; }
            set
            {
                // Stores the value before raising PropertyChanged, and raises the event even when
                // the value is unchanged.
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
