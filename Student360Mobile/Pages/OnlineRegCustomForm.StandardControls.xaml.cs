/*
 * Builds the simpler form rows: a Yes/No picker, a checkbox, a text entry, a checkbox paired with
 * a text entry, and a static HTML label that can open a link. Each builder reads the initial value
 * from the object, normalizes it where the view can hold only certain values, and writes that back
 * to the matching pageData entry. Handlers are subscribed after the initial value is set, so
 * building a row raises none of them. On a change, a handler updates both the captured object and
 * the pageData entry and calls ShowHideChildItems. It calls RefreshForm only when the object has
 * children.
 */
using Student360Mobile.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
namespace Student360Mobile.Pages
{
    public partial class OnlineRegCustomForm : ContentPage
    {
        /// <summary>
        /// Yes/No fields are shown as a Picker with a blank first item, so an unanswered field
        /// stays distinct from an answer of No.
        /// </summary>
        private void AddSwitchForYesNo(OnlineRegistrationCustomFormObjectsDTO control)
        {
            Utilities.DebugTrace("AddSwitchForYesNo");
            StackLayout stackLayout = new StackLayout()
            {
                ClassId = control.Id.ToString(),
                IsVisible = !control.IsHidden,
                Margin = new Thickness(control.LeftIndent, control.AdditionalVerticalSpace, 0, 0)
            };
            stackLayout.Orientation = StackOrientation.Horizontal;
            stackLayout.Children.Add(new Label()
            {
                ClassId = control.Id.ToString(),
                Text = control.FieldDescription,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                TextType = TextType.Html,
                Style = (Xamarin.Forms.Style)Xamarin.Forms.Application.Current.Resources["minorLabel"],
                Padding = new Thickness(0, 0, 0, 0),
                IsVisible = true
            });
            Xamarin.Forms.Picker picker = new Xamarin.Forms.Picker()
            {
                VerticalOptions = LayoutOptions.End,
                IsEnabled = FieldDisabled ? false : true,
                HorizontalOptions = LayoutOptions.Fill,
                Style = (Xamarin.Forms.Style)Xamarin.Forms.Application.Current.Resources["minorPicker"]
            };
            // picker2 is the same instance as picker, not a copy.
            Xamarin.Forms.Picker picker2 = picker;
            ((Element)picker2).ClassId = control.Id.ToString();
            // With UpdateMode.WhenFinished the iOS picker commits SelectedIndex only when the user
            // finishes choosing, so the change handler runs once per choice rather than while the
            // wheel scrolls.
            picker2.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUpdateMode(UpdateMode.WhenFinished);
            ((Xamarin.Forms.VisualElement)picker2).WidthRequest = (double)((control.Width > 100) ? control.Width : 100);
            // The codes TRUE and FALSE are what gets stored; the blank item stores an empty
            // string.
            picker2.ItemsSource = new List<LookUpData>
                {
                    new LookUpData { Id = "0", CodeDescription = "", Code="", Sequence=0 },
                    new LookUpData { Id = "1", CodeDescription = "Yes", Code="TRUE", Sequence=1},
                    new LookUpData { Id = "2", CodeDescription = "No", Code="FALSE", Sequence=2}
                };
            picker2.ItemDisplayBinding = new Binding("CodeDescription");
            picker2.SelectedIndex = 0;
            bool FieldValueAsBool;
            // Only text that bool.TryParse accepts moves the selection. "false" or "False" selects
            // No (index 2), "true" selects Yes (index 1), and anything else stays on the blank
            // item.
            if (!string.IsNullOrEmpty(control.FieldValue) && bool.TryParse(control.FieldValue, out FieldValueAsBool))
            {
                picker2.SelectedIndex = (FieldValueAsBool.ToString().ToLower() == "false" ? 2 : 1);
            }
            // Writes the normalized code back when the row is built, so a stored "True" becomes
            // "TRUE" and an unparsable value becomes an empty string.
            pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id == control.Id).FirstOrDefault().FieldValue = ((LookUpData)picker2.SelectedItem)?.Code;
            picker2.SelectedIndexChanged += (object sender, System.EventArgs eventArg) =>
            {
                var catPicker = (Xamarin.Forms.Picker)sender;
                var selecteditem = catPicker.SelectedItem;
                control.FieldValue = ((LookUpData)selecteditem).Code;
                pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id == control.Id).FirstOrDefault().FieldValue = ((LookUpData)selecteditem).Code;
                ShowHideChildItems(control);
                if (pageData.OnlineRegistrationCustomFormObjects.Where(o => o.ParentId == control.Id).Any())
                {
                    RefreshForm(formStack, control.Id.ToString());
                }
            };
            stackLayout.Children.Add(picker2);
            // The red star is only a visual marker; this method does no validation.
            if (control.Required)
            {
                stackLayout.Children.Add(new Label()
                {
                    ClassId = control.Id.ToString(),
                    Text = "*",
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextColor = Color.Red,
                    Style = (Xamarin.Forms.Style)Xamarin.Forms.Application.Current.Resources["minorLabel"],
                    Padding = new Thickness(0, 0, 5, 0),
                    IsVisible = true
                });
            }
            this.formStack.Children.Add(stackLayout);
        }

        /// <summary>
        /// The checkbox comes before its description label. IsChecked is true only when FieldValue
        /// equals TRUE, ignoring case.
        /// </summary>
        private void AddCheckBox(OnlineRegistrationCustomFormObjectsDTO control)
        {
            Utilities.DebugTrace("AddCheckBox");
            StackLayout stackLayout = new StackLayout()
            {
                Spacing = 0,
                ClassId = control.Id.ToString(),
                IsVisible = !control.IsHidden,
                Margin = new Thickness(control.LeftIndent, control.AdditionalVerticalSpace, 0, 0),
                MinimumHeightRequest = 50
            };
            stackLayout.Orientation = StackOrientation.Horizontal;
            CheckBox checkBox = new CheckBox()
            {
                IsEnabled = FieldDisabled ? false : true,
                IsChecked = String.IsNullOrEmpty(control.FieldValue) ? false : (control.FieldValue.ToUpper() == "TRUE" ? true : false),
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 0, 0, 0),
                MinimumHeightRequest = 50
            };
            checkBox.ClassId = control.Id.ToString();
            // bool.ToString gives "True" or "False", which is upper-cased here. An empty or
            // unrecognised stored value is therefore saved as FALSE when the row is built.
            pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id == control.Id).FirstOrDefault().FieldValue = checkBox.IsChecked.ToString().ToUpper();
            checkBox.CheckedChanged += (object sender, CheckedChangedEventArgs eventArg) =>
            {
                control.FieldValue = eventArg.Value.ToString().ToUpper();
                pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id == control.Id).FirstOrDefault().FieldValue = eventArg.Value.ToString().ToUpper();
                ShowHideChildItems(control);
                if (pageData.OnlineRegistrationCustomFormObjects.Where(o => o.ParentId == control.Id).Any())
                {
                    RefreshForm(formStack, control.Id.ToString());
                }
            };
            stackLayout.Children.Add(checkBox);
            // TextType.Html lets FieldDescription carry markup.
            stackLayout.Children.Add(new Label()
            {
                ClassId = control.Id.ToString(),
                Text = control.FieldDescription,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                Style = (Xamarin.Forms.Style)Xamarin.Forms.Application.Current.Resources["minorLabel"],
                Padding = new Thickness(0, 0, 0, 0),
                IsVisible = true,
                TextType = TextType.Html
            });
            if (control.Required)
            {
                stackLayout.Children.Add(new Label()
                {
                    ClassId = control.Id.ToString(),
                    Text = "*",
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextColor = Color.Red,
                    Style = (Xamarin.Forms.Style)Xamarin.Forms.Application.Current.Resources["minorLabel"],
                    Padding = new Thickness(0, 0, 5, 0),
                    IsVisible = true
                });
            }
            formStack.Children.Add(stackLayout);
        }

        /// <summary>
        /// Single text field. Label and entry sit side by side only when Width is at most 200.
        /// Otherwise the row keeps StackLayout's default vertical orientation, and the label sits
        /// above the entry.
        /// </summary>
        private void AddInputBox(OnlineRegistrationCustomFormObjectsDTO control)
        {
            Utilities.DebugTrace("AddInputBox");
            StackLayout stackLayout = new StackLayout()
            {
                Spacing = 0,
                ClassId = control.Id.ToString(),
                IsVisible = !control.IsHidden,
                Margin = new Thickness(control.LeftIndent, control.AdditionalVerticalSpace, 0, 0),
                MinimumHeightRequest = 50
            };
            if (control.Width <= 200)
            {
                stackLayout.Orientation = StackOrientation.Horizontal;
            }
            stackLayout.Children.Add(new Label()
            {
                ClassId = control.Id.ToString(),
                TextType = TextType.Html,
                Text = control.FieldDescription,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Xamarin.Forms.Style)Xamarin.Forms.Application.Current.Resources["minorLabel"],
                Padding = new Thickness(0, 0, 0, 0),
                IsVisible = true
            });
            CustomControls.BaseEntry entry = new CustomControls.BaseEntry()
            {
                VerticalOptions = LayoutOptions.Center,
                IsEnabled = FieldDisabled ? false : true,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Style = (Xamarin.Forms.Style)Xamarin.Forms.Application.Current.Resources["minorEntry"]
            };
            entry.ClassId = control.Id.ToString();
            entry.HeightRequest = 50;
            // Width below 100 is raised to 100, so a Width of 80 gives 100.
            entry.WidthRequest = (control.Width > 100) ? control.Width : 100;
            // Only the int and decimal field types get the numeric keyboard.
            if (control.FieldType == "int" || control.FieldType == "decimal")
            {
                entry.Keyboard = Keyboard.Numeric;
            }
            // MaxLength comes from FieldLength and limits how many characters the user can type.
            entry.MaxLength = control.FieldLength;
            // Text is set before TextChanged is subscribed, so loading a saved value does not
            // re-run the visibility check.
            entry.Text = control.FieldValue;
            // Runs on every keystroke. Dependants whose ParentObjectData equals the typed text,
            // ignoring case, appear as soon as the text matches.
            entry.TextChanged += (object sender, TextChangedEventArgs eventArg) =>
            {
                control.FieldValue = eventArg.NewTextValue;
                pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id == control.Id).FirstOrDefault().FieldValue = eventArg.NewTextValue;
                ShowHideChildItems(control);
                if (pageData.OnlineRegistrationCustomFormObjects.Where(o => o.ParentId == control.Id).Any())
                {
                    RefreshForm(formStack, control.Id.ToString());
                }
            };
            stackLayout.Children.Add(entry);
            if (control.Required)
            {
                stackLayout.Children.Add(new Label()
                {
                    ClassId = control.Id.ToString(),
                    Text = "*",
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextColor = Color.Red,
                    Style = (Xamarin.Forms.Style)Xamarin.Forms.Application.Current.Resources["minorLabel"],
                    Padding = new Thickness(0, 0, 5, 0),
                    IsVisible = true,
                    HorizontalOptions = LayoutOptions.End
                });
            }
            formStack.Children.Add(stackLayout);
        }

        /// <summary>
        /// Combines a checkbox, stored in FieldValue, with a free-text entry, stored in
        /// FieldValue2. Both handlers re-evaluate dependants, but children are always compared with
        /// FieldValue. Typing in the entry therefore never changes which children show.
        /// </summary>
        private void AddCheckInputBox(OnlineRegistrationCustomFormObjectsDTO control)
        {
            Utilities.DebugTrace("AddCheckInputBox");
            StackLayout stackLayout = new StackLayout()
            {
                Spacing = 0,
                ClassId = control.Id.ToString(),
                IsVisible = !control.IsHidden,
                Margin = new Thickness(control.LeftIndent, control.AdditionalVerticalSpace, 0, 0),
                MinimumHeightRequest = 50
            };
            stackLayout.Orientation = StackOrientation.Horizontal;
            CheckBox checkBox = new CheckBox()
            {
                IsEnabled = FieldDisabled ? false : true,
                IsChecked = String.IsNullOrEmpty(control.FieldValue) ? false : (control.FieldValue.ToUpper() == "TRUE" ? true : false),
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 0, 0),
                HeightRequest = 22
            };
            checkBox.ClassId = control.Id.ToString();
            // Normalizes the checkbox value to TRUE or FALSE when the row is built, as AddCheckBox
            // does.
            pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id == control.Id).FirstOrDefault().FieldValue = checkBox.IsChecked.ToString().ToUpper();
            checkBox.CheckedChanged += (object sender, CheckedChangedEventArgs eventArg) =>
            {
                control.FieldValue = eventArg.Value.ToString().ToUpper();
                pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id == control.Id).FirstOrDefault().FieldValue = eventArg.Value.ToString().ToUpper();
                ShowHideChildItems(control);
                if (pageData.OnlineRegistrationCustomFormObjects.Where(o => o.ParentId == control.Id).Any())
                {
                    RefreshForm(formStack, control.Id.ToString());
                }
            };
            stackLayout.Children.Add(checkBox);
            stackLayout.Children.Add(new Label()
            {
                ClassId = control.Id.ToString(),
                Text = control.FieldDescription,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                VerticalOptions = LayoutOptions.Center,
                Style = (Xamarin.Forms.Style)Xamarin.Forms.Application.Current.Resources["minorLabel"],
                Padding = new Thickness(0, 0, 5, 0),
                IsVisible = true,
                TextType = TextType.Html
            });
            CustomControls.BaseEntry entry = new CustomControls.BaseEntry()
            {
                VerticalOptions = LayoutOptions.Center,
                IsEnabled = FieldDisabled ? false : true,
                HorizontalOptions = LayoutOptions.Fill,
                Style = (Xamarin.Forms.Style)Xamarin.Forms.Application.Current.Resources["minorEntry"]
            };
            entry.ClassId = control.Id.ToString();
            entry.WidthRequest = (control.Width > 100) ? control.Width : 100;
            if (control.FieldType == "int" || control.FieldType == "decimal")
            {
                entry.Keyboard = Keyboard.Numeric;
            }
            entry.MaxLength = control.FieldLength;
            // The entry shows and edits FieldValue2, not FieldValue.
            entry.Text = control.FieldValue2;
            entry.TextChanged += (object sender, TextChangedEventArgs eventArg) =>
            {
                control.FieldValue2 = eventArg.NewTextValue;
                pageData.OnlineRegistrationCustomFormObjects.Where(o => o.Id == control.Id).FirstOrDefault().FieldValue2 = eventArg.NewTextValue;
                ShowHideChildItems(control);
                if (pageData.OnlineRegistrationCustomFormObjects.Where(o => o.ParentId == control.Id).Any())
                {
                    RefreshForm(formStack, control.Id.ToString());
                }
            };
            stackLayout.Children.Add(entry);
            if (control.Required)
            {
                stackLayout.Children.Add(new Label()
                {
                    ClassId = control.Id.ToString(),
                    Text = "*",
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextColor = Color.Red,
                    Style = (Xamarin.Forms.Style)Xamarin.Forms.Application.Current.Resources["minorLabel"],
                    Padding = new Thickness(0, 0, 5, 0),
                    IsVisible = true
                });
            }
            formStack.Children.Add(stackLayout);
        }

        /// <summary>
        /// Static text rows are a bare Label with no StackLayout, so indentation and vertical
        /// spacing go into Padding rather than Margin.
        /// </summary>
        private void AddLabel(OnlineRegistrationCustomFormObjectsDTO control)
        {
            Utilities.DebugTrace("AddLabel");
            Label label = new Label()
            {
                ClassId = control.Id.ToString(),
                Text = control.FieldDescription,
                LineBreakMode = LineBreakMode.WordWrap,
                Padding = new Thickness(control.LeftIndent, control.AdditionalVerticalSpace, 0, 0),
                IsVisible = !control.IsHidden,
                TextType = TextType.Html
            };
            // Any description containing "href", in any case, makes the whole label tappable; only
            // the first href is used.
            if (control.FieldDescription.ToLower().IndexOf("href") > -1)
            {
                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += async (s, e) =>
                {
                    // Takes the text starting six characters after "href=", which skips the
                    // attribute name and its opening quote. It then cuts one character before the
                    // first ">", which drops the closing quote. Example: <a href="A">B</a> gives
                    // A.
                    string docUrl = control.FieldDescription.Substring(control.FieldDescription.ToLower().IndexOf("href=") + 6);
                    docUrl = docUrl.Substring(0, docUrl.IndexOf(">") - 1);
                    // Failures while building the Uri or launching it are only traced, so a bad
                    // link does nothing visible.
                    try
                    {
                        // TryOpenAsync reports through its bool result whether an app opened the
                        // Uri; that result is not used here.
                        await Launcher.TryOpenAsync(new Uri(docUrl));
                    }
                    catch (Exception ex)
                    {
                        Utilities.DebugTrace("AddHyperLink: Error Opening Document " + ex.Message);
                    }
                };
                label.GestureRecognizers.Add(tapGestureRecognizer);
            }
            formStack.Children.Add(label);
        }
    }
}
