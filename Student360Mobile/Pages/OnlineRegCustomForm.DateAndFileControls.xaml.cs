/*
 * Builds two kinds of form rows, a date field and a file attachment field, each as a horizontal
 * StackLayout appended to formStack, and holds the rule that shows or hides dependent fields.
 * Every row and its child views carry the object's Id as ClassId. Each handler writes the user's
 * input back to the matching object in pageData.OnlineRegistrationCustomFormObjects, found by Id.
 * After a date changes, ShowHideChildItems recomputes IsHidden and clears values down the
 * parent-child tree. RefreshForm is then called only when the object has children.
 */
using System;
using System.Globalization;
using System.Linq;
using Plugin.FilePicker;
using Student360Mobile.CustomControls;
using Student360Mobile.Helpers;
using Student360Mobile.Models;
using Student360Mobile.Services;
using Student360Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    public partial class OnlineRegCustomForm : ContentPage
    {
        /// <summary>
        /// Shows a date either as a DatePicker or, while the value is empty, as a blank BaseEntry
        /// in the same place. Focusing the blank box swaps to the picker set to today, and CLEAR
        /// swaps back. Both views stay in the row and only their IsVisible values are toggled.
        /// </summary>
        private void AddUserDefinedDatePicker(OnlineRegistrationCustomFormObjectsDTO control)
        {
            Utilities.DebugTrace("AddUserDefinedDatePicker");

            StackLayout stckLayout = new StackLayout { ClassId = control.Id.ToString(), IsVisible = !control.IsHidden, Margin = new Thickness(control.LeftIndent, control.AdditionalVerticalSpace, 0, 0) };
            stckLayout.Orientation = StackOrientation.Horizontal;

            stckLayout.Children.Add(new Label
            {
                ClassId = control.Id.ToString(),
                Text = control.FieldDescription,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.CharacterWrap,
                Style = (Style)Application.Current.Resources["minorLabel"],
                Padding = new Thickness(0, 0, 0, 0),
                TextType = TextType.Text,
                IsVisible = true
            });
                     
            var BaseEntryBox = new BaseEntry
            {
                VerticalOptions = LayoutOptions.Center,
                IsEnabled = FieldDisabled == true ? false : true,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Style = (Style)Xamarin.Forms.Application.Current.Resources["minorEntry"]
            };

            var dateBox = new DatePicker
            {
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Center,
                IsEnabled = FieldDisabled == true ? false : true,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Style = (Style)Xamarin.Forms.Application.Current.Resources["minorEntry"]
            };
            dateBox.ClassId = control.Id.ToString();
            // Width from the object is honoured only above 150, so a Width of 120 gives 150 and a
            // Width of 220 gives 220.
            dateBox.WidthRequest = control.Width > 150 ? control.Width : 150;
            dateBox.Format = "MM/dd/yyyy";
            dateBox.BackgroundColor = IxroliaColors.EntryBoxBGColor;

            // An empty stored value starts the row in the blank-box state.
            if (string.IsNullOrEmpty(control.FieldValue))
            {
                BaseEntryBox.IsVisible = true;
                dateBox.IsVisible = false;
                // Xamarin.Forms clamps DatePicker.Date into the MinimumDate..MaximumDate range, so
                // MinValue ends up equal to MinimumDate. The handlers below treat that date as
                // meaning no value.
                dateBox.Date = DateTime.MinValue;
            }
            else
            {
                // The stored text is parsed with the invariant culture, so a MM/dd/yyyy value is
                // read month first whatever the device locale.
                dateBox.Date = Convert.ToDateTime(control.FieldValue, CultureInfo.InvariantCulture);
                BaseEntryBox.IsVisible = false;
                dateBox.IsVisible = true;

            }

            // Stores the picked date as MM/dd/yyyy on both the captured object and the pageData
            // entry, then re-evaluates dependants. The MinimumDate check runs last, so a clamped
            // empty date is saved as an empty string rather than as a date string.
            dateBox.DateSelected += (sender, e) =>
            {
                control.FieldValue = e.NewDate.ToString("MM/dd/yyyy");
                pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id == control.Id).FirstOrDefault().FieldValue = e.NewDate.ToString("MM/dd/yyyy");
                ShowHideChildItems(control);
                if (pageData.OnlineRegistrationCustomFormObjects.Where(o => o.ParentId == control.Id).Any())
                {
                    RefreshForm(formStack, control.Id.ToString());
                }

                if (dateBox.Date == dateBox.MinimumDate)
                {
                    pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id == control.Id).FirstOrDefault().FieldValue = string.Empty;
                }
            };

            // Any property change that leaves Date at MinimumDate, such as the reset that CLEAR
            // makes, flips the row back to the blank box.
            dateBox.PropertyChanged += (s, e) =>
            {
                if (dateBox.Date == dateBox.MinimumDate)
                {
                    BaseEntryBox.IsVisible = true;
                    dateBox.IsVisible = false;
                }
            };

            stckLayout.Children.Add(dateBox);
            
            //Add BaseEntryBox
            BaseEntryBox.ClassId = control.Id.ToString();
            BaseEntryBox.WidthRequest = control.Width > 150 ? control.Width : 150;
            BaseEntryBox.Keyboard = Keyboard.Numeric;
            BaseEntryBox.Text = "";
            BaseEntryBox.IsEnabled = FieldDisabled == true ? false : true;
            // Focusing the blank box is how the user starts entering a date. Today's date is
            // stored at once, even if the picker is then dismissed, and focus moves to the now
            // visible picker.
            BaseEntryBox.Focused += (s, e) =>
            {
                BaseEntryBox.IsVisible = false;
                dateBox.Date = DateTime.Now;
                pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id == control.Id).FirstOrDefault().FieldValue = DateTime.Now.ToString("MM/dd/yyyy");
                dateBox.IsVisible = true;
                // On iOS the refocus is queued to the main thread and preceded by unfocusing both
                // views, so the picker gets focus after this Focused handler has returned.
                if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS)
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                    {
                        BaseEntryBox.Unfocus();
                        dateBox.Unfocus();
                        dateBox.Focus();
                    });
                }
                else
                {
                    dateBox.Focus();
                }
            };
            stckLayout.Children.Add(BaseEntryBox);

            //Add Clear button.
            Button clearButton = new Button();            
            clearButton.HorizontalOptions = LayoutOptions.Start;
            clearButton.IsEnabled = FieldDisabled == true ? false : true;
            clearButton.Text = "CLEAR";
            clearButton.ClassId = control.Id.ToString();
            
            // CLEAR empties the stored value and returns to the blank box. Unlike DateSelected, it
            // does not call ShowHideChildItems or RefreshForm.
            clearButton.Clicked += (object sender, EventArgs e) =>
            {
                pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id == control.Id).FirstOrDefault().FieldValue = string.Empty;
                dateBox.Date = DateTime.MinValue;
                BaseEntryBox.IsVisible = true;
                dateBox.IsVisible = false;
            };
            stckLayout.Children.Add(clearButton);

            //Add Required Star Label
            if (control.Required)
            {
                stckLayout.Children.Add(new Label
                {
                    ClassId = control.Id.ToString(),
                    Text = "*",
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.CharacterWrap,
                    TextColor = Color.Red,
                    Style = (Style)Application.Current.Resources["minorLabel"],
                    Padding = new Thickness(0, 0, 5, 0),
                    HorizontalOptions = LayoutOptions.End,
                    IsVisible = true
                });
            }
            formStack.Children.Add(stckLayout);
        }

        /// <summary>
        /// File rows show the attached file name in a read-only BaseEntry, with a single button
        /// whose caption tracks state: BROWSE when no file name is stored, DELETE when one is.
        /// </summary>
        private void AddFileUploader(OnlineRegistrationCustomFormObjectsDTO control)
        {
            Utilities.DebugTrace("AddFileUploader");

            StackLayout stckFlLayout = new StackLayout() { Spacing = 0, Margin = new Thickness(control.LeftIndent, control.AdditionalVerticalSpace, 0, 0) };            
            stckFlLayout.Orientation = StackOrientation.Horizontal;
            stckFlLayout.ClassId = control.Id.ToString();
            stckFlLayout.IsVisible = !control.IsHidden;

            //Add Field Description
            stckFlLayout.Children.Add(new Label
            {
                ClassId = control.Id.ToString(),
                Text = control.FieldDescription,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.CharacterWrap,
                Style = (Style)Application.Current.Resources["minorLabel"],
                Padding = new Thickness(0, 0, 0, 0),
                IsVisible = true,
                TextType = TextType.Text
            });

            //Add BaseEntryBox
            var BaseEntryBox = new BaseEntry
            {
                VerticalOptions = LayoutOptions.Center,
                IsEnabled = FieldDisabled == true ? false : true,
                HorizontalOptions = LayoutOptions.Fill,
                Style = (Style)Application.Current.Resources["minorEntry"]
            };

            BaseEntryBox.ClassId = control.Id.ToString();
            BaseEntryBox.WidthRequest = control.Width > 200 ? control.Width : 200;
            BaseEntryBox.MaxLength = control.FieldLength;
            BaseEntryBox.IsReadOnly = true;

            if (string.IsNullOrEmpty(control.AttachmentFileName))
            {
                BaseEntryBox.Placeholder = "Upload File";
            }
            else
            {
                BaseEntryBox.Text = control.AttachmentFileName;
            }
            stckFlLayout.Children.Add(BaseEntryBox);
                        
            //Add Browse button.
            Button browseButton = new Button();
            browseButton.HorizontalOptions = LayoutOptions.Start;
            browseButton.IsEnabled = FieldDisabled == true ? false : true;
            browseButton.Text = "BROWSE";
            browseButton.ClassId = control.Id.ToString();

            if (!string.IsNullOrEmpty(control.AttachmentFileName))
            {
                browseButton.Text = "DELETE";
            }

            // The branch is chosen from the pageData entry's AttachmentFileName at click time, not
            // from the caption, so the button always acts on the stored state.
            browseButton.Clicked += async delegate (object sender, EventArgs e)
            {
                if (string.IsNullOrEmpty(pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id == control.Id).FirstOrDefault().AttachmentFileName))
                {                    
                    // DisplayFilePicker is awaited and the stored name is read again afterwards.
                    // The row switches to DELETE and shows the name only if one is now present;
                    // otherwise it stays at BROWSE.
                    await DisplayFilePicker(control);
                    if (!string.IsNullOrEmpty(pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id == control.Id).FirstOrDefault().AttachmentFileName))
                    {
                        BaseEntryBox.Placeholder = "";
                        (sender as Button).Text = "DELETE";
                        BaseEntryBox.Text = pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id == control.Id).FirstOrDefault().AttachmentFileName;
                    }
                }
                else
                {
                    // Deleting clears the MIME type, Base64 content and name together, so no part
                    // of the old attachment stays on the stored object.
                    pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id == control.Id).FirstOrDefault().AttachmentFileMimeType = null;
                    pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id == control.Id).FirstOrDefault().AttachmentFileBase64 = null;
                    pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id == control.Id).FirstOrDefault().AttachmentFileName = null;
                    (sender as Button).Text = "BROWSE";
                    BaseEntryBox.Placeholder = "Upload File";
                    BaseEntryBox.Text = "";
                }
            };
            stckFlLayout.Children.Add(browseButton);

            //Add Required Star Label
            if (control.Required)
            {
                stckFlLayout.Children.Add(new Label
                {
                    ClassId = control.Id.ToString(),
                    Text = "*",
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.CharacterWrap,
                    TextColor = Color.Red,
                    Style = (Style)Application.Current.Resources["minorLabel"],
                    Padding = new Thickness(0, 0, 5, 0),
                    IsVisible = true
                });
            }
            formStack.Children.Add(stckFlLayout);
        }
                
        /// <summary>
        /// Recomputes visibility in both directions for one object. First, if its parent is a
        /// top-level object (ParentId 0), the object is shown only when its ParentObjectData equals
        /// the parent's FieldValue, ignoring case. Then each direct child is shown or hidden
        /// against this object's FieldValue, and the method recurses into that child, so a change
        /// cascades down the whole subtree. Only IsHidden and field values change here; no views
        /// are touched.
        /// </summary>
        private void ShowHideChildItems(OnlineRegistrationCustomFormObjectsDTO control)
        {
            Utilities.DebugTrace("ShowHideChildItems");
            Utilities.DebugTrace("controlId =" + control.Id.ToString());

            //If the control has parent object check the value for parent is matchin or not
            foreach (var item in pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id == control.ParentId))
            {
                if (item.ParentId == 0)
                {
                    // Example: ParentObjectData "true" and a parent FieldValue of "TRUE" match
                    // after ToLower, so the object is shown.
                    if ((control.ParentObjectData.ToString()).ToLower() == item.FieldValue.ToString().ToLower())
                    {
                        control.IsHidden = false;
                    }
                    else
                    {
                        // A hidden object loses its value so stale input is not carried along.
                        // FieldValue2 is kept only when ObjectType is 6.
                        control.IsHidden = true;
                        control.FieldValue = string.Empty;
                        if (control.ObjectType != 6)
                        {
                            control.FieldValue2 = string.Empty;
                        }                        
                    }
                }
            }

            // Example: a checkbox changes to FALSE, so a child expecting "true" is hidden and
            // emptied. On recursion, that child's own children are compared with its now empty
            // FieldValue, so they are hidden too unless they expect an empty value.
            foreach (var item in pageData.OnlineRegistrationCustomFormObjects.Where(o => o.ParentId == control.Id))
            {
                if ((item.ParentObjectData.ToString()).ToLower() == control.FieldValue.ToString().ToLower())
                {
                    item.IsHidden = false;
                }
                else
                {
                    item.IsHidden = true;
                    item.FieldValue = string.Empty;
                    // Unlike the parent check above, children lose FieldValue2 whatever their
                    // ObjectType.
                    item.FieldValue2 = string.Empty;
                    if (item.ObjectType != 6)
                    {
                        item.FieldValue2 = string.Empty;
                    }                    
                }
                // Recursion stops at objects with no children and relies on the ParentId links
                // forming no cycle.
                ShowHideChildItems(item);
            }            
        }
    }
}
