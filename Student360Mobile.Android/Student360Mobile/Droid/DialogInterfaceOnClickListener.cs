/*
 * Forwards Android dialog button clicks to a settable .NET Action; with none set, a click does
 * nothing.
 */
using System;
using Android.Content;
using Java.Lang;

namespace Student360Mobile.Droid
{
    internal class DialogInterfaceOnClickListener : Java.Lang.Object, IDialogInterfaceOnClickListener
    {
        public Action Clicked { get; set; }
        public void OnClick(IDialogInterface dialog, int which)
        {
            Clicked?.Invoke();
        }
    }
}
