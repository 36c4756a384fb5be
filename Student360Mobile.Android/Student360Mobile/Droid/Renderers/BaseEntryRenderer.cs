/*
 * Android renderer for BaseEntry. When the element is attached, it sets the keyboard action button
 * from ReturnKeyType, applies the "entrybox" background, centres the text vertically and listens
 * for the action key. On that key the entry loses focus unless its type is Next, and Completed is
 * always raised. A failure to load the background is traced and does not stop setup.
 */
using System;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Student360Mobile.CustomControls;
using Student360Mobile.Droid.Renderers;
using Android.Graphics.Drawables;
using Android.Widget;
using Android.Views.InputMethods;

[assembly: ExportRenderer(typeof(BaseEntry), typeof(BaseEntryRenderer))]
namespace Student360Mobile.Droid.Renderers
{
    public class BaseEntryRenderer : EntryRenderer
    { 
        Context _context;
        public BaseEntryRenderer(Context context) : base(context)
        {
            _context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            var base_entry = Element as BaseEntry;
            // Nothing is customised when there is no native control or when the element is not a
            // BaseEntry.
            if (Control != null && base_entry !=null)
            {

                SetReturnType(base_entry);

                try
                {
                    Control.Background = ResourceManager.GetDrawable(_context, "entrybox");
                    Control.Gravity = Android.Views.GravityFlags.CenterVertical;
                }
                catch (Exception)
                {
                    Utilities.DebugTrace("Error getting arrow drawable");
                }

                // Removing the handler before adding it keeps repeated OnElementChanged calls from
                // attaching it twice. Removing a handler that is not attached does nothing.
                Control.EditorAction -= OnEditorAction;
                Control.EditorAction += OnEditorAction;
            }
        }

        void OnEditorAction(object sender, TextView.EditorActionEventArgs args)
        {
            var base_entry = Element as BaseEntry;
            // Only Next keeps focus. Every other type is unfocused; when the element is null the
            // null-conditional call does nothing.
            if(base_entry?.ReturnKeyType != CustomControls.ReturnKeyType.Next)
            {
                base_entry?.Unfocus();
            }
            // Completed is raised for every type, Next included.
            base_entry?.InvokeCompleted();
        }

        void SetReturnType(BaseEntry entry)
        {
            switch (entry.ReturnKeyType)
            {
                // ImeOptions and the action label are set together, so the key's behaviour and its
                // caption always match.
                case CustomControls.ReturnKeyType.Go:Control.ImeOptions = ImeAction.Go;
                    Control.SetImeActionLabel(text: "Go", action: ImeAction.Go);
                    break;
                case CustomControls.ReturnKeyType.Next:Control.ImeOptions = ImeAction.Next;
                    Control.SetImeActionLabel(text: "Next", action: ImeAction.Next);
                    break;
                case CustomControls.ReturnKeyType.Send:Control.ImeOptions = ImeAction.Send;
                    Control.SetImeActionLabel(text: "Send", action: ImeAction.Send);
                    break;
                case CustomControls.ReturnKeyType.Search:Control.ImeOptions = ImeAction.Search;
                    Control.SetImeActionLabel(text: "Search", action: ImeAction.Search);
                    break;
                // Any ReturnKeyType not listed above falls back to Done.
                default:Control.ImeOptions = ImeAction.Done;
                    Control.SetImeActionLabel(text: "Done", action: ImeAction.Done);
                    break;
            }
        }
    }
}
