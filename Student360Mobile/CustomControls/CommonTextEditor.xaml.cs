/*
 * Shows text in an editor on a modal page, read-only unless edit mode is on. When the toolbar back
 * button is pressed, it sends the editor text through MessagingCenter under
 * "COMMONEDITORCONTROLCOMPLETE" and closes the page. If the field is required and empty, the page
 * stays open instead.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommonTextEditor : ContentPage
    {
        bool isRequired = false;
        public CommonTextEditor(bool EditMode, string FullTextToDisplay, string PlaceHolder, string CallingFrom, bool IsRequired)
        {
            InitializeComponent();

            isRequired = IsRequired;

            DescriptionEditor.IsReadOnly = !EditMode;

            //Place holder for editor
            DescriptionEditor.Placeholder = PlaceHolder;

            //Show description in editor
            DescriptionEditor.Text = FullTextToDisplay;

            // Only text longer than 500 characters makes the editor grow as the text changes;
            // null, empty or shorter text keeps the default sizing.
            if(!string.IsNullOrEmpty(FullTextToDisplay) && FullTextToDisplay.Length > 500)
            {
                DescriptionEditor.AutoSize = EditorAutoSizeOption.TextChanges;
            }
        }

        async void ToolbarBackButton_Clicked(System.Object sender, System.EventArgs e)
        {
            Boolean canMoveBack = true;

            //Check IsRequired Field
            if(isRequired && (string.IsNullOrEmpty(DescriptionEditor.Text)))
            {
                // A required field that is null or "" blocks leaving, and the user sees no
                // message.
                canMoveBack = false;
            }

            if (canMoveBack)
            {
                // A read-only page closes without sending, so subscribers only hear from edit
                // mode.
                if (!DescriptionEditor.IsReadOnly)
                {
                    MessagingCenter.Send<object, object>(this, "COMMONEDITORCONTROLCOMPLETE", DescriptionEditor.Text);
                }
                await Navigation.PopModalAsync();
            }
        }
    }
}
