/*
 * Builds the user-defined field rows of the dynamic registration form and appends each to
 * formStack: a tappable hyperlink, a lookup drop-down, a numeric entry, a masked phone entry and
 * an email entry. Each builder tags its views with the row's Id as ClassId, copies IsHidden,
 * LeftIndent and AdditionalVerticalSpace into layout, and reads FieldDisabled to enable or disable
 * its input. An edit writes the new value both to the passed row and to the row with the same Id
 * in pageData. It then calls ShowHideChildItems and, when any row names this one as ParentId,
 * RefreshForm with this row's Id. BindCustomData in the page's other part picks the builder for
 * each row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using Student360Mobile.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public partial class OnlineRegCustomForm : ContentPage
    {
        #region Methods

        #region UI Construction Methods

        /// <summary>
        /// Renders the row's FieldDescription as an underlined blue HTML label. A left indent of 0
        /// becomes 1 point of padding and any other indent is used as is, so LeftIndent 20 gives
        /// 20.
        /// </summary>
        private void AddHyperLink(OnlineRegistrationCustomFormObjectsDTO control)
        {
            Utilities.DebugTrace("AddHyperLink");
            CustomControls.UnderlineableLabel entry = new CustomControls.UnderlineableLabel
            {
                ClassId = control.Id.ToString(),
                Text = control.FieldDescription,
                Underlined = true,
                TextColor = Color.Blue,
                TextType = TextType.Html,
                Padding = new Thickness(control.LeftIndent == 0 ? 1 : control.LeftIndent, control.AdditionalVerticalSpace, 0, 0),
                IsVisible = !control.IsHidden
            };

            var tapGestureRecognizer = new TapGestureRecognizer();
            // Tapping either downloads and shows the row's attachment or opens FieldDescription as
            // a URI. For a required row with no value, FieldValue is set to "true" before either
            // path runs. IsValidInput rejects a required hyperlink row whose FieldValue is empty,
            // so this tap is what clears that error.
            tapGestureRecognizer.Tapped += async (s, e) =>
            {
                if (control.Required == true && string.IsNullOrEmpty(control.FieldValue))
                {
                    control.FieldValue = "true";
                }
                // An AttachmentId above zero selects the attachment path; zero or less falls
                // through to launching the description text as a link.
                if (control.AttachmentId > 0)
                {
                    // The loading overlay covers only the service call; the document viewer opens
                    // after it is hidden.
                    UserDialogs.Instance.ShowLoading();
                    Attachment attchment = await Globals.SisService.GetAttachment(control.AttachmentId.ToString(), "");
                    UserDialogs.Instance.HideLoading();
                    // When the fetched attachment has no MIME type, the type stored on the form
                    // row is used instead, so ShowDocument gets a type if either source has one.
                    if (string.IsNullOrEmpty(attchment.DocumentMimeType) && !string.IsNullOrEmpty(control.AttachmentFileMimeType))
                    {
                        attchment.DocumentMimeType = control.AttachmentFileMimeType;
                    }
                    await Utilities.ShowDocument(attchment.DocumentName, attchment.DocumentBase64, attchment.DocumentMimeType);
                }
                else
                {
                    // Text that is not a valid absolute URI makes the Uri constructor throw. That,
                    // like any launch failure, is only traced, so the tap does nothing visible.
                    try
                    {
                        await Launcher.TryOpenAsync(new Uri(control.FieldDescription));
                    }
                    catch (Exception ex)
                    {
                        Utilities.DebugTrace("AddHyperLink: Error Opening Document " + ex.Message);
                    }
                }
            };
            entry.GestureRecognizers.Add(tapGestureRecognizer);
            formStack.Children.Add(entry);
        }

        /// <summary>
        /// Builds a horizontal row holding a description label, a picker and, for required rows, a
        /// red asterisk. The picker is at least 100 wide: Width 80 gives 100 and Width 150 gives
        /// 150.
        /// </summary>
        private void AddUserDefinedDropDown(OnlineRegistrationCustomFormObjectsDTO control)
        {
            Utilities.DebugTrace("AddUserDefinedDropDown");
            #region Layout
            StackLayout layout =
                new StackLayout
                {
                    ClassId = control.Id.ToString(),
                    IsVisible = !control.IsHidden,
                    Margin = new Thickness(control.LeftIndent, control.AdditionalVerticalSpace, 0, 0),
                    Orientation = StackOrientation.Horizontal
                };

            #region Label

            layout.Children.Add(new Label()
            {
                ClassId = control.Id.ToString(),
                Text = control.FieldDescription,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                Style = (Style)Application.Current.Resources["minorLabel"],
                Padding = new Thickness(0, 0, 0, 0),
                TextType = TextType.Html,
                IsVisible = true
            });

            #endregion

            #region Pciker

            Picker picker = new Picker
            {
                VerticalOptions = LayoutOptions.End,
                IsEnabled = !FieldDisabled,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Style = (Style)Application.Current.Resources["minorPicker"],
                ClassId = control.Id.ToString(),
                WidthRequest = control.Width > 100 ? control.Width : 100
            };
            // On iOS the picker commits a selection only when the user finishes choosing.
            // SelectedIndexChanged, and any form refresh it triggers, therefore runs once per
            // choice rather than while the user scrolls.
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Picker.SetUpdateMode(picker.On<Xamarin.Forms.PlatformConfiguration.iOS>(), Xamarin.Forms.PlatformConfiguration.iOSSpecific.UpdateMode.WhenFinished);
            // Only lookup rows for this row's UserDefinedFieldId are offered, ordered by Sequence
            // and shown by their Description.
            picker.ItemsSource = pageData.OnlineRegistrationUserDefinedLookup.Where(o => o.UserDefinedFieldId == control.UserDefinedFieldId).OrderBy(o => o.Sequence).ToList() ?? new List<OnlineRegistrationUserDefinedLookupDTO>();
            picker.ItemDisplayBinding = new Binding("Description");
            // The first item is preselected, then replaced by the lookup row whose Id equals the
            // stored FieldValue when one exists. No handler is attached yet, so neither assignment
            // runs the change logic.
            picker.SelectedIndex = 0;
            if (!string.IsNullOrEmpty(control.FieldValue) && pageData.OnlineRegistrationUserDefinedLookup.Where(o => o.UserDefinedFieldId == control.UserDefinedFieldId && o.Id == control.FieldValue).Any())
            {
                picker.SelectedItem = pageData.OnlineRegistrationUserDefinedLookup.Where(o => o.UserDefinedFieldId == control.UserDefinedFieldId && o.Id == control.FieldValue).FirstOrDefault();
            }
            // Writes the preselected item's Id back into the page-data row, so a default choice
            // counts as a value when saving and validating. With an empty list SelectedItem is
            // null and the existing value is kept. Example: with no stored value and items A
            // (Sequence 1) and B (Sequence 2), A is selected and A's Id is stored.
            pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id == control.Id).FirstOrDefault().FieldValue = (picker.SelectedItem as OnlineRegistrationUserDefinedLookupDTO)?.Id ?? pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id == control.Id).FirstOrDefault().FieldValue;
            picker.SelectedIndexChanged += (sender, e) =>
            {
                // A user change stores the new Id in both the row and page data, recomputes child
                // visibility, and rebuilds from this row only when some row has it as ParentId.
                OnlineRegistrationUserDefinedLookupDTO selectedItem = (OnlineRegistrationUserDefinedLookupDTO)((Picker)sender).SelectedItem;
                control.FieldValue = selectedItem.Id;
                pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id == control.Id).FirstOrDefault().FieldValue = selectedItem.Id;
                ShowHideChildItems(control);
                if (pageData.OnlineRegistrationCustomFormObjects.Where(o => o.ParentId == control.Id).Any())
                {
                    RefreshForm(formStack, control.Id.ToString());
                }
            };
            layout.Children.Add(picker);

            #endregion

            #region Required Pad

            // The asterisk is only a visual marker; the required rule itself is enforced in
            // IsValidInput.
            if (control.Required == true)
            {
                layout.Children.Add(new Label()
                {
                    ClassId = control.Id.ToString(),
                    Text = "*",
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextColor = Color.Red,
                    Style = (Style)Application.Current.Resources["minorLabel"],
                    Padding = new Thickness(0, 0, 5, 0),
                    HorizontalOptions = LayoutOptions.End,
                    IsVisible = true
                });
            }

            #endregion

            #endregion

            formStack.Children.Add(layout);
        }
        /// <summary>
        /// Builds a labelled entry with the numeric keyboard, limited to FieldLength characters and
        /// prefilled with FieldValue. BindCustomData uses it for int and decimal fields and,
        /// outside V10, for UserDefinedFieldType 3.
        /// </summary>
        private void AddUserDefinedEntryNumeric(OnlineRegistrationCustomFormObjectsDTO control)
        {
            Utilities.DebugTrace("AddUserDefinedEntryNumeric");
            #region Layout
            StackLayout layout =
                new StackLayout
                {
                    ClassId = control.Id.ToString(),
                    IsVisible = !control.IsHidden,
                    Margin = new Thickness(control.LeftIndent, control.AdditionalVerticalSpace, 0, 0),
                    Orientation = StackOrientation.Horizontal
                };

            #region Label

            layout.Children.Add(new Label()
            {
                ClassId = control.Id.ToString(),
                Text = control.FieldDescription,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                Style = (Style)Application.Current.Resources["minorLabel"],
                Padding = new Thickness(0, 0, 0, 0),
                TextType = TextType.Html,
                IsVisible = true
            });

            #endregion

            #region Entry

            CustomControls.BaseEntry entry = new CustomControls.BaseEntry
            {
                VerticalOptions = LayoutOptions.Center,
                IsEnabled = !FieldDisabled,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Style = (Style)Application.Current.Resources["minorEntry"],
                ClassId = control.Id.ToString(),
                WidthRequest = control.Width > 100 ? control.Width : 100,
                Keyboard = Keyboard.Numeric,
                MaxLength = control.FieldLength,
                Text = control.FieldValue
            };
            // The range is checked when focus leaves the entry, and only when EndRange is set
            // above zero. Text that does not parse as a decimal is left alone here.
            entry.Unfocused += async (sender, e) =>
            {
                if (control.EndRange > default(decimal))
                {
                    var text = ((CustomControls.BaseEntry)sender).Text;
                    decimal decimalValue;
                    // A null StartRange makes the lower comparison false, so only the upper bound
                    // applies, and the message shows the lower bound as 0. Example: StartRange 1,
                    // EndRange 10 and input 12 show "The valid range is 1 to 10" and clear the
                    // entry.
                    if (decimal.TryParse(text, out decimalValue) && (decimalValue > control.EndRange || decimalValue < control.StartRange))
                    {
                        // Clearing the text after the alert raises TextChanged, which stores the
                        // empty string as the row's value.
                        await DisplayAlert("Invalid Input", "The valid range is " + ((float)(control.StartRange ?? 0)).ToString() + " to " + ((float)control.EndRange).ToString(), "OK");
                        ((CustomControls.BaseEntry)sender).Text = "";
                    }
                }
            };
            // Every keystroke is stored in the row and in page data, and child rows are
            // re-evaluated at once rather than on focus loss.
            entry.TextChanged += (sender, e) =>
            {
                control.FieldValue = e.NewTextValue;
                pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id == control.Id).FirstOrDefault().FieldValue = e.NewTextValue;
                ShowHideChildItems(control);
                if (pageData.OnlineRegistrationCustomFormObjects.Where(o => o.ParentId == control.Id).Any())
                {
                    RefreshForm(formStack, control.Id.ToString());
                }
            };
            layout.Children.Add(entry);

            #endregion

            #region Required Pad

            if (control.Required == true)
            {
                layout.Children.Add(new Label()
                {
                    ClassId = control.Id.ToString(),
                    Text = "*",
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextColor = Color.Red,
                    Style = (Style)Application.Current.Resources["minorLabel"],
                    Padding = new Thickness(0, 0, 5, 0),
                    HorizontalOptions = LayoutOptions.End,
                    IsVisible = true
                });
            }

            #endregion

            #endregion

            formStack.Children.Add(layout);
        }
        /// <summary>
        /// Builds a numeric entry whose text is shaped by a MaskedBehavior with the pattern (XXX)
        /// XXX-XXXX. BindCustomData creates it only for UserDefinedFieldType 5 outside V10, and
        /// IsValidInput checks the value with PhoneValidation.
        /// </summary>
        private void AddUserDefinedPhoneNumber(OnlineRegistrationCustomFormObjectsDTO control)
        {
            Utilities.DebugTrace("AddUserDefinedPhoneNumber");
            #region Layout
            StackLayout layout =
                new StackLayout
                {
                    ClassId = control.Id.ToString(),
                    IsVisible = !control.IsHidden,
                    Margin = new Thickness(control.LeftIndent, control.AdditionalVerticalSpace, 0, 0),
                    Orientation = StackOrientation.Horizontal
                };

            #region Label

            layout.Children.Add(new Label()
            {
                ClassId = control.Id.ToString(),
                Text = control.FieldDescription,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                Style = (Style)Application.Current.Resources["minorLabel"],
                Padding = new Thickness(0, 0, 0, 0),
                TextType = TextType.Html,
                IsVisible = true
            });

            #endregion

            #region Entry

            CustomControls.BaseEntry entry = new CustomControls.BaseEntry
            {
                VerticalOptions = LayoutOptions.Center,
                IsEnabled = !FieldDisabled,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Style = (Style)Application.Current.Resources["minorEntry"],
                ClassId = control.Id.ToString(),
                WidthRequest = control.Width > 100 ? control.Width : 100,
                Keyboard = Keyboard.Numeric
            };
            // The behavior is attached before the stored value is assigned, so the initial text
            // also passes through it.
            entry.Behaviors.Add(new CustomControls.MaskedBehavior { Mask = "(XXX) XXX-XXXX" });
            entry.Text = control.FieldValue;
            // When the stored value has more than one character, the entry's current text is
            // copied back, so the row holds what the entry shows.
            if (!string.IsNullOrEmpty(control.FieldValue) && control.FieldValue.ToString().Length > 1)
            {
                control.FieldValue = entry.Text;
            }
            // The handler is attached after the initial text is set, so loading the value triggers
            // neither child visibility changes nor a form refresh.
            entry.TextChanged += (sender, e) =>
            {
                control.FieldValue = e.NewTextValue;
                pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id == control.Id).FirstOrDefault().FieldValue = e.NewTextValue;
                ShowHideChildItems(control);
                if (pageData.OnlineRegistrationCustomFormObjects.Where(o => o.ParentId == control.Id).Any())
                {
                    RefreshForm(formStack, control.Id.ToString());
                }
            };
            layout.Children.Add(entry);

            #endregion

            #region Required Pad

            if (control.Required == true)
            {
                layout.Children.Add(new Label()
                {
                    ClassId = control.Id.ToString(),
                    Text = "*",
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextColor = Color.Red,
                    Style = (Style)Application.Current.Resources["minorLabel"],
                    Padding = new Thickness(0, 0, 5, 0),
                    HorizontalOptions = LayoutOptions.End,
                    IsVisible = true
                });
            }

            #endregion

            #endregion

            formStack.Children.Add(layout);
        }
        /// <summary>
        /// Builds a default-keyboard entry limited to FieldLength characters. The address format is
        /// not checked while typing; IsValidInput checks it with IsValidEmail when not V10.
        /// </summary>
        private void AddUserDefinedEmail(OnlineRegistrationCustomFormObjectsDTO control)
        {
            Utilities.DebugTrace("AddUserDefinedEmail");
            #region Layout
            StackLayout layout =
                new StackLayout
                {
                    ClassId = control.Id.ToString(),
                    IsVisible = !control.IsHidden,
                    Margin = new Thickness(control.LeftIndent, control.AdditionalVerticalSpace, 0, 0),
                    Orientation = StackOrientation.Horizontal
                };

            #region Label

            layout.Children.Add(new Label()
            {
                ClassId = control.Id.ToString(),
                Text = control.FieldDescription,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                Style = (Style)Application.Current.Resources["minorLabel"],
                Padding = new Thickness(0, 0, 0, 0),
                TextType = TextType.Html,
                IsVisible = true
            });

            #endregion

            #region Entry

            CustomControls.BaseEntry entry = new CustomControls.BaseEntry
            {
                VerticalOptions = LayoutOptions.Center,
                IsEnabled = !FieldDisabled,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Style = (Style)Application.Current.Resources["minorEntry"],
                ClassId = control.Id.ToString(),
                WidthRequest = control.Width > 100 ? control.Width : 100,
                MaxLength = control.FieldLength,
                Text = control.FieldValue
            };
            // The same write-back as the other entries: the row and its page-data row both receive
            // each keystroke before child rows are re-evaluated.
            entry.TextChanged += (sender, e) =>
            {
                control.FieldValue = e.NewTextValue;
                pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id == control.Id).FirstOrDefault().FieldValue = e.NewTextValue;
                ShowHideChildItems(control);
                if (pageData.OnlineRegistrationCustomFormObjects.Where(o => o.ParentId == control.Id).Any())
                {
                    RefreshForm(formStack, control.Id.ToString());
                }
            };
            layout.Children.Add(entry);

            #endregion

            #region Required Pad

            if (control.Required == true)
            {
                layout.Children.Add(new Label()
                {
                    ClassId = control.Id.ToString(),
                    Text = "*",
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextColor = Color.Red,
                    Style = (Style)Application.Current.Resources["minorLabel"],
                    Padding = new Thickness(0, 0, 5, 0),
                    HorizontalOptions = LayoutOptions.End,
                    IsVisible = true
                });
            }

            #endregion

            #endregion

            formStack.Children.Add(layout);
        }

        #endregion

        #endregion
    }
}
