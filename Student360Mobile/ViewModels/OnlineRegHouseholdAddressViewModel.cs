/*
 * Backs a household address form. GetData fetches the addresses for LinkScreenId from SisService
 * into PageData once, showing a loading indicator, and later calls reuse that result. The
 * constructor and GetData both reset Globals.ORDisableSelfFieldsOnForm to false.
 */
using System;
using Xamarin.Forms;
using Student360Mobile.Models;
using Student360Mobile.Services;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using ZXing;
using Student360Mobile.Interfaces;
using Student360Mobile.Resx;
using Newtonsoft.Json;



namespace Student360Mobile.ViewModels
{
    class OnlineRegHouseholdAddressViewModel : INotifyPropertyChanged
    {
        #region Establish Global variables.
        private readonly PageService _pageService;
        private int _LinkScreenId;
        public int LinkScreenId { get => _LinkScreenId; set => _LinkScreenId = value; }
        public bool IsDirty { get; set; }
        OnlineRegistrationHouseholdAddressesDTO _pageData;

        #endregion

        bool initilLoad = true;

        #region member access
        public OnlineRegistrationHouseholdAddressesDTO PageData
        {
            get
            {
                return _pageData;
            }
            set
            {
                _pageData = value;
                OnPropertyChanged();
            }
        }
        #endregion
        #region INotifyPropertyChanged implementation
        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        public OnlineRegHouseholdAddressViewModel()
        {
            Globals.ORDisableSelfFieldsOnForm = false;
            _pageService = new Services.PageService();
            _pageData = new OnlineRegistrationHouseholdAddressesDTO();

        }

        #region Fetch and Save Data

        public async Task GetData()
        {
            // Runs on the first call, or again if PageData has become null.
            if (initilLoad == true || PageData == null)
            {
                Globals.ORDisableSelfFieldsOnForm = false;

                _pageService.ShowLoading();
                initilLoad = false;
                IsDirty = false;
                try
                {
                    PageData = await Globals.SisService.GetOnlineRegistrationHouseholdAddresses(this.LinkScreenId);
                }
                catch
                {
                    // Restored on failure so the next GetData call retries the fetch; the
                    // exception still propagates to the caller.
                    initilLoad = true;
                    throw;
                }
                finally
                {
                    // Runs on success and on failure, so the loading indicator is never left
                    // showing.
                    _pageService.HideLoading();
                }
            }
        }
        #endregion

    }
}
