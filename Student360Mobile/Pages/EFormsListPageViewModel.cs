/*
 * Holds the collection of e-form list items for a page and raises PropertyChanged whenever the
 * collection is replaced, so a binding picks up the new list. Changes inside the collection are
 * reported by the collection itself, not by this class.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Student360Mobile.Models;
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public class EFormsListPageViewModel : INotifyPropertyChanged
    {
        #region Fields
        private ObservableCollection<EFormsListItem> _pageData = null;
        #endregion

        #region ViewModels

        public EFormsListPageViewModel()
        {
        }

        public ObservableCollection<EFormsListItem> allEformItems
        {
            get { return _pageData; }
            set
            {
                _pageData = value;
                OnPropertyChanged();
            }
        }

        #endregion


        #region Property Changed Event Handler
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling member's name, so the setter above raises the
        /// event for "allEformItems" without passing a string.
        /// </summary>
        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
