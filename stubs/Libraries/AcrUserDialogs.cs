// Stand-in for the Acr.UserDialogs library. Alert and confirm dialogs go to the current Forms page
// (the top modal page, else MainPage, followed down through MasterDetail Detail, navigation
// and tab CurrentPage) as DisplayAlert, on the main thread. Loading indicators and toasts, which
// have no Forms page equivalent, are written as single lines to UserDialogs.Output (Console.Out
// unless the host sets another writer):
//   "[loading] TITLE" (or "[loading]" without a title), "[loading done]", "[toast] TEXT".
// The other stand-ins in this assembly write their lines to the same Output:
//   "[open] URL", "[sound] NAME", "[sign-in] ...", "[pick] ...", "[scan] ...".
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public enum MaskType
    {
        Black
    }

    public class ToastConfig
    {
        public ToastConfig(string message)
        {
            Message = message;
        }

        public string Message { get; set; }

        // Colours have no meaning on a text output; they are taken and not shown.
        public ToastConfig SetBackgroundColor(System.Drawing.Color color)
        {
            return this;
        }

        public ToastConfig SetMessageTextColor(System.Drawing.Color color)
        {
            return this;
        }

        public ToastConfig SetDuration(int millis)
        {
            return this;
        }
    }

    public class ConfirmConfig
    {
        public string Message { get; set; }
        public string OkText { get; set; }
        public string CancelText { get; set; }
        // Read when the answer comes, so it may be set after Confirm is called.
        public Action<bool> OnAction { get; set; }
    }

    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new UserDialogs();

        public static TextWriter Output { get; set; } = Console.Out;

        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            Output.WriteLine(title == null ? "[loading]" : "[loading] " + title);
        }

        public void HideLoading()
        {
            Output.WriteLine("[loading done]");
        }

        // The toast is written at once; disposing the result has nothing left to hide.
        public IDisposable Toast(string title, TimeSpan dismissTimer)
        {
            Output.WriteLine("[toast] " + title);
            return new Shown();
        }

        class Shown : IDisposable
        {
            public void Dispose()
            {
            }
        }

        public IDisposable Toast(ToastConfig config)
        {
            return Toast(config.Message, TimeSpan.Zero);
        }

        public void Alert(string message, string title, string okText)
        {
            Device.BeginInvokeOnMainThread(async () => await CurrentPage().DisplayAlert(title, message, okText));
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = "OK", string cancelText = "Cancel")
        {
            return Device.InvokeOnMainThreadAsync(() => CurrentPage().DisplayAlert(title, message, okText, cancelText));
        }

        public void Confirm(ConfirmConfig config)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                bool answer = await CurrentPage().DisplayAlert(null, config.Message, config.OkText, config.CancelText);
                config.OnAction?.Invoke(answer);
            });
        }

        internal static Page CurrentPage()
        {
            Page page = Application.Current.MainPage;
            if (page.Navigation.ModalStack.Count > 0)
            {
                page = page.Navigation.ModalStack[page.Navigation.ModalStack.Count - 1];
            }
            while (true)
            {
                // MasterDetailPage is a FlyoutPage.
                if (page is FlyoutPage flyout)
                    page = flyout.Detail;
                else if (page is NavigationPage navigation && navigation.CurrentPage != null)
                    page = navigation.CurrentPage;
                else if (page is TabbedPage tabbed && tabbed.CurrentPage != null)
                    page = tabbed.CurrentPage;
                else
                    return page;
            }
        }

        // Stands in for the phone's file choosers and camera: asks on the page (the current page if
        // none is given) for one or more paths, separated by ';'. Returns null when the answer is
        // cancelled or empty, or names a file that does not exist.
        internal static async Task<string[]> AskFilesAsync(string title, string message, Page page = null, string cancel = "Cancel")
        {
            string answer = await Device.InvokeOnMainThreadAsync(() => (page ?? CurrentPage()).DisplayPromptAsync(title, message, "OK", cancel));
            string[] paths = (answer ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            foreach (string path in paths)
            {
                if (!File.Exists(path))
                {
                    Output.WriteLine("[pick] no such file: " + path);
                    return null;
                }
            }
            return paths.Length > 0 ? paths : null;
        }
    }
}
