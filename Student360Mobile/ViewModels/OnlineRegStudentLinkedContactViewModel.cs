/*
 * Wraps a collection of student-to-contact links for binding: assigning PageData raises
 * PropertyChanged so the view rebinds, while adds and removes inside the collection are announced
 * by ObservableCollection itself. PageData is null until set.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Student360Mobile.Models;

namespace Student360Mobile.ViewModels
{
    public class OnlineRegStudentLinkedContactViewModel : INotifyPropertyChanged
    {
        ObservableCollection<OnlineRegistrationLinkStudentToContactDTO> _PageData;

        public ObservableCollection<OnlineRegistrationLinkStudentToContactDTO> PageData
        {
            get { return _PageData; }
            set { _PageData = value; OnPropertyChanged(nameof(PageData)); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
