/*
 * Routes dialogs, loading indicators and page navigation from view models to the running
 * Xamarin.Forms application and to Acr.UserDialogs. Plain pushes and pops act on the Detail of a
 * MasterDetailPage main page, while modal navigation and dialogs go to whatever MainPage currently
 * is.
 */
using System.Threading.Tasks;
using Acr.UserDialogs;
using Student360Mobile.Interfaces;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace Student360Mobile.Services
{
    public class PageService : IPageService
    {
        public PageService()
        {
        }

        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            return Application.Current.MainPage.DisplayActionSheet(title, cancel, destruction, buttons);
        }


        public Task DisplayAlert(string title, string message, string cancel)
        {
            return Application.Current.MainPage.DisplayAlert(title, message, cancel);
        }

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            return Application.Current.MainPage.DisplayAlert(title, message, accept, cancel);
        }

        public void HideLoading()
        {
            UserDialogs.Instance.HideLoading();
        }

        public bool IsConnected()
        {

            return Connectivity.NetworkAccess == NetworkAccess.Internet;

        }

        public Task PopAsync()
        {
            // Casts directly, so a main page that is not a MasterDetailPage throws
            // InvalidCastException here, whereas PushAsync uses as and fails with a null reference
            // instead.
            return (((MasterDetailPage)Application.Current.MainPage).Detail).Navigation.PopAsync();
        }

        public Task PopModalAsync()
        {
            return Application.Current.MainPage.Navigation.PopModalAsync();
        }

        public void ShowLoading(string title = null, object mask = null)
        {
            // Any mask that is not a boxed MaskType becomes null, which leaves UserDialogs to pick
            // its own mask.
            MaskType? maskType = mask as MaskType?;
            UserDialogs.Instance.ShowLoading(title, maskType);
        }

        public Task PushAsync(object newPage)
        {
            return (((Application.Current.MainPage as MasterDetailPage).Detail).Navigation.PushAsync(newPage as Page));
        }

        public Task PushModalAsync(object newPage)
        {
            return Application.Current.MainPage.Navigation.PushModalAsync(newPage as Page);
        }

		public void SetRootPage(object page)
		{
            // A non-Page argument becomes null, and that null is assigned as the main page.
            var pg = page as Page;
			Xamarin.Forms.Application.Current.MainPage = pg;
		}

        public void SetDetailPage(Page page)
        {
            // Does nothing when the main page is not a MasterDetailPage.
            if (Application.Current.MainPage is MasterDetailPage mainPage)
            {
                mainPage.Detail = page;
            }
        }
    }
}
