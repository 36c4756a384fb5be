/*
 * Holds transportation records and the flags that decide which transportation view is shown,
 * copying the flags once from the signed-in user and the district login at construction. Each
 * setter raises PropertyChanged on every assignment, whether or not the value changed, so bound
 * views refresh. GetTransportation then loads the records from Globals.SisService and replaces the
 * whole list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Student360Mobile.Models;
using ZXing.Net.Mobile.Forms;

namespace Student360Mobile.ViewModels
{
    class TransportationViewModel : INotifyPropertyChanged
    {
        public bool ShowTraversaBusRoute { get => showTraversaBusRoute; 
            set
            {
                showTraversaBusRoute = value;
                OnPropertyChanged(nameof(ShowTraversaBusRoute));
            }
        }

        public bool ShowTraversaBusNumber { get => showTraversaBusNumber; 
            set
            {
                showTraversaBusNumber = value;
                OnPropertyChanged(nameof(ShowTraversaBusNumber));
            }
        }
        public List<Transportation> Transportations
        {
            get => transportations;
            set
            {
                transportations = value;
                OnPropertyChanged(nameof(Transportations));
            }
        }

        public bool TraversaEnabled
        {
            get => traversaEnabled;
            set
            {
                traversaEnabled = value;
                OnPropertyChanged(nameof(TraversaEnabled));
            }
        }

        public bool V10 { get => v10;  set { v10 = value; OnPropertyChanged(nameof(V10)); } }
        bool showTraversaBusRoute;
        bool showTraversaBusNumber;
        List<Transportation> transportations;
        bool traversaEnabled;
        bool ixroliaTransportation;
        bool notIxroliaTransportation;
        bool v10;

        public bool VersatransEnabled { get => versatransEnabled;  set { versatransEnabled = value; OnPropertyChanged(nameof(VersatransEnabled)); } }
        bool versatransEnabled;

        public bool IxroliaTransportation { get => ixroliaTransportation; set { ixroliaTransportation = value; OnPropertyChanged(nameof(IxroliaTransportation)); } }
        public bool NotIxroliaTransportation { get => notIxroliaTransportation; set { notIxroliaTransportation = value; OnPropertyChanged(nameof(NotIxroliaTransportation)); } }

        public TransportationViewModel()
        {
            Transportations = new List<Transportation>();
            // Snapshot only: later changes to Globals.User or Globals.DistrictLogin are not picked
            // up by this instance.
            V10 = Globals.User.V10;
            ShowTraversaBusRoute = Globals.DistrictLogin.ShowTraversaBusRoute;
            ShowTraversaBusNumber = Globals.DistrictLogin.ShowTraversaBusNumber;
            TraversaEnabled = Globals.DistrictLogin.TraversaEnabled;
            VersatransEnabled = Globals.DistrictLogin.VersatransEnabled;
            // True only for a V10 user whose district has neither Traversa nor Versatrans enabled.
            // For example, V10 true with Traversa true gives false, and V10 true with both off
            // gives true.
            IxroliaTransportation = (Globals.User.V10 && !Globals.DistrictLogin.TraversaEnabled && !Globals.DistrictLogin.VersatransEnabled);
            // Set only here, so assigning IxroliaTransportation later does not update it.
            NotIxroliaTransportation = !IxroliaTransportation;
        }

        public async Task GetTransportation()
        {
            // The list is replaced rather than filled in place because List<T> raises no change
            // events, so only this assignment tells bindings that the records changed.
            Transportations = await Globals.SisService.GetTransportation();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The properties pass nameof explicitly, so the CallerMemberName default only applies to a
        /// call made without an argument.
        /// </summary>
        void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }

}
