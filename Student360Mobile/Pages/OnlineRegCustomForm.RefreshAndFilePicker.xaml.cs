/*
 * Keeps a dynamically built registration form in step with the form definitions in pageData, lets
 * the user attach a file from the device to a form object, and shows short toast messages.
 * RefreshForm walks the children of a StackLayout. For each control it finds the definition whose
 * Id, as a string, equals the control's ClassId. It then sets the control's visibility from that
 * definition and resets the control's value when the definition belongs to the given parent. It
 * recurses into nested StackLayouts. DisplayFilePicker writes the picked file's details onto the
 * matching object in pageData.OnlineRegistrationCustomFormObjects.
 */
using System;
using Xamarin.Forms;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using Student360Mobile.CustomControls;
using Student360Mobile.Models;
using Student360Mobile.Helpers;
using System.Threading.Tasks;
using Xamarin.Essentials;
using ZXing;
using ZXing.QrCode;
using ZXing.Common;
using System.Drawing.Imaging;

namespace Student360Mobile.Pages
{
	public partial class OnlineRegCustomForm : ContentPage
    {
        #region "Private Methods"

        /// <summary>
        /// ParentClassId is a parent object's Id as a string. Controls whose definitions have that
        /// ParentId are cleared. An empty string instead clears top-level definitions, those with
        /// ParentId 0.
        /// </summary>
        private void RefreshForm(StackLayout stackName, string ParentClassId)
        {
            // On a recursive call, any previously refreshed form control that is no more visible will cause exceptions. Therfore nee try catch.
            Utilities.DebugTrace("RefreshForm");

            for (int i = 0; i < stackName.Children.Count; i++)
            {
                // Hide or unhide the control and clear the data of the controls that belong to the given parent
                IEnumerable<OnlineRegistrationCustomFormObjectsDTO> items = pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id.ToString() == stackName.Children[i].ClassId);

                var childControl = stackName.Children[i];

                try
                {
                    // A control whose ClassId matches no definition is skipped entirely, so it is
                    // neither shown nor hidden, and a nested StackLayout without a matching
                    // ClassId is not searched.
                    if (items.Any())
                    {
                        var firstItem = items.FirstOrDefault();
                        childControl.IsVisible = !firstItem.IsHidden;

                        bool clearData = false;

                        // For example, with ParentClassId "12", a control whose definition has
                        // ParentId 12 gets clearData true, while its visibility is updated either
                        // way.
                        if (pageData.OnlineRegistrationCustomFormObjects.Where(o => (o.ParentId.ToString() == ParentClassId) && (o.Id.ToString() == childControl.ClassId)).Any())
                        {
                            clearData = true;
                        }
                        else if (ParentClassId == string.Empty && pageData.OnlineRegistrationCustomFormObjects.Where(o => (o.ParentId == 0) && (o.Id.ToString() == childControl.ClassId)).Any())
                        {
                            clearData = true;
                        }

                        if (!string.IsNullOrEmpty(childControl.ClassId))
                        {
                            // Types are compared exactly with GetType(), so a control whose type
                            // derives from one listed here falls through every branch. That is why
                            // Entry and BaseEntry each have their own branch.
                            if (((childControl.GetType() == typeof(CheckBox))) && clearData)
                            {
                                (childControl as CheckBox).IsChecked = false;
                            }
                            else if ((childControl.GetType() == typeof(Xamarin.Forms.Switch)) && clearData)
                            {
                                (childControl as Xamarin.Forms.Switch).IsToggled = false;
                            }
                            else if (((childControl.GetType() == typeof(Picker))) && clearData)
                            {
                                Picker comboBox = (Picker)childControl;
                                // Resets to the first item, then reselects the lookup entry whose
                                // Id equals the definition's FieldValue for the same user-defined
                                // field, if there is one.
                                comboBox.SelectedIndex = 0;

                                if (!string.IsNullOrEmpty(firstItem.FieldValue) && pageData.OnlineRegistrationUserDefinedLookup.Where(o => (o.UserDefinedFieldId == firstItem.UserDefinedFieldId) && (o.Id == firstItem.FieldValue)).Any())
                                {
                                    comboBox.SelectedItem = pageData.OnlineRegistrationUserDefinedLookup.Where(o => (o.UserDefinedFieldId == firstItem.UserDefinedFieldId) && (o.Id == firstItem.FieldValue)).FirstOrDefault();
                                }
                            }
                            else if (((childControl.GetType() == typeof(Entry))) && clearData)
                            {
                                Entry entryBox = (Entry)childControl;
                                entryBox.Text = String.Empty;
                            }
                            else if (((childControl.GetType() == typeof(BaseEntry))) && clearData)
                            {
                                BaseEntry entryBox = (BaseEntry)childControl;
                                entryBox.Text = String.Empty;
                            }
                            else if (((childControl.GetType() == typeof(DatePicker))) && clearData)
                            {
                                DatePicker datePicker = (DatePicker)childControl;
                                // DateTime.MinValue serves as the cleared date for date pickers.
                                datePicker.Date = DateTime.MinValue;
                            }
                            else if (((childControl.GetType() == typeof(Button))) && clearData)
                            {
                                Button myControl = (Button)childControl;

                                // Only the button caption goes back to BROWSE. The attachment
                                // fields stored on the definition are not changed here.
                                if (myControl.Text == "DELETE")
                                {
                                    myControl.Text = "BROWSE";
                                }
                            }
                            else if (childControl.GetType() == typeof(StackLayout))
                            {
                                var myControlName = (StackLayout)childControl;

                                // Recurses with the same ParentClassId whether or not clearData is
                                // set, so nested controls are judged by their own definitions.
                                this.RefreshForm(myControlName, ParentClassId);
                            }
                        }
                    }
                }
                catch(Exception)
                {

                }
            }
        }

        /// <summary>
        /// Nothing is stored unless the picker returns a file that has a name and whose ShouldAwait
        /// flag is false.
        /// </summary>
        private async Task DisplayFilePicker(OnlineRegistrationCustomFormObjectsDTO control)
        {

            FilePickerHelper filePickerHelper = new FilePickerHelper();
            SelectedFile selectedFile = await filePickerHelper.GetFileFromDevice();

            if ((selectedFile != null) && (!string.IsNullOrEmpty(selectedFile.FileName)) && (selectedFile.ShouldAwait == false))
            {
                // Each assignment looks up the definition again by control.Id. The file name goes
                // into both AttachmentFileName and FieldValue2.
                pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id == control.Id).FirstOrDefault().AttachmentFileMimeType = selectedFile.MimeType;
                pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id == control.Id).FirstOrDefault().AttachmentFileBase64 = selectedFile.FileBase64;
                pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id == control.Id).FirstOrDefault().AttachmentFileName = selectedFile.FileName;
                pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id == control.Id).FirstOrDefault().FieldValue2 = selectedFile.FileName;
                // The loading indicator is hidden only on this path, after the file data has been
                // stored.
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            }

            return;
        }

        /// <summary>
        /// Shows the message as a toast with black text on a white background for 3000
        /// milliseconds.
        /// </summary>
        private void Toast(string message)
        {
            Acr.UserDialogs.ToastConfig toast = new Acr.UserDialogs.ToastConfig(message);
            toast.SetBackgroundColor(System.Drawing.Color.White);
            toast.SetMessageTextColor(System.Drawing.Color.Black);
            toast.SetDuration(3000); //Time in milliseconds
            Acr.UserDialogs.UserDialogs.Instance.Toast(toast);
        }
        #endregion
    }
}
