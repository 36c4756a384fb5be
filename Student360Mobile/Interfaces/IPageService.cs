/*
 * Groups navigation, alerts, action sheets, a loading indicator and a connectivity check behind
 * one internal interface, where most pages are passed as object.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Student360Mobile.Interfaces
{
    interface IPageService
    {
        Task DisplayAlert(string title, string message, string cancel);
        /// <summary>
        /// Unlike the single-button overload, this one yields a bool result.
        /// </summary>
        Task<bool> DisplayAlert(string title, string message, string accept, string cancel);
        Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons);
        Task PushAsync(object newPage);
        Task PushModalAsync(object newPage);
        void SetRootPage(object page);
        Task PopAsync();
        Task PopModalAsync();
        void ShowLoading(string title = null, object mask = null);
        void HideLoading();
        bool IsConnected();
        /// <summary>
        /// Only this member takes a typed Xamarin.Forms Page.
        /// </summary>
        void SetDetailPage(Page page);
    }
}
