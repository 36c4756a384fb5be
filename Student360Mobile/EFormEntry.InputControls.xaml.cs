/*
 * Builds the input views of an eForm from EFormControl models and appends each one to the given
 * parent StackLayout. Most builders create a grid whose row 0 holds the label, plus a red asterisk
 * when the control is required, and whose row 1 holds the input. The grid, its labels and its
 * inputs are tagged with the control Id as ClassId so that RefreshForm and DisableChildControl can
 * map views back to controls, and FormInReadOnlyMode disables the inputs. Each input handler
 * writes the new value to ctrl.Value and to the matching entry in formControls, then calls
 * CallControlChanged.
 */
using Student360Mobile.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Timers;
using Student360Mobile;
using Student360Mobile.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DevicePlatform = Xamarin.Essentials.DevicePlatform;
using System.Reflection;
using System.Globalization;
using Xamarin.Essentials;

namespace Student360Mobile
{
    public partial class EFormEntry : ContentPage
    {
        /// <summary>
        /// Shows the control's options as a SegmentedControl, with one segment per dropdown option
        /// in list order, each labelled with its CodeDescription.
        /// </summary>
        private void AddButtons(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);

            Grid MainStack = GetBlankGrid(GridLength.Star, GridLength.Star);
            MainStack.ClassId = ctrl.Id.ToString();

            // Indent, when set, shifts the whole block right; null means no indent.
            MainStack.Margin = new Thickness(ctrl.Indent ?? 0, PaddingTopDefault, 0, 0);

            Label FieldLabel = new Label
            {
                ClassId = ctrl.Id.ToString(),
                Text = ctrl.Label,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                Style = (Style)Application.Current.Resources["minorLabel"],
                Padding = new Thickness(0, 0, 0, 0),
                IsVisible = (!ctrl.HideLabel)
            };

            var FieldLabelStack = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Margin = 0,
                Spacing = 0
            };

            FieldLabelStack.Children.Add(FieldLabel);

            // The asterisk is hidden together with the label when HideLabel is set.
            if (ctrl.IsRequired)
            {
                FieldLabelStack.Children.Add(new Label
                {
                    ClassId = ctrl.Id.ToString(),
                    Text = "  *",
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.WordWrap,
                    Style = (Style)Application.Current.Resources["minorLabel"],
                    Padding = new Thickness(5, 0, 0, 0),
                    IsVisible = (!ctrl.HideLabel),
                    TextColor = Xamarin.Forms.Color.Red
                });
            };

            MainStack.Children.Add(FieldLabelStack, 0, 0);
            Grid.SetColumnSpan(FieldLabelStack, 2);

            MainStack.RowDefinitions.Add(new RowDefinition { Height = Xamarin.Forms.GridLength.Auto });

            SegmentedControl tabButtonList = new SegmentedControl
            {
                Margin = new Thickness(0, 0, 0, 0),
                ClassId = ctrl.Id.ToString(),
                PrimaryColor = IxroliaColors.IxroliaBlue,
                SecondaryColor = Color.White
            };

            List<string> buttonNames = new List<string>();

            // Finds the segment to preselect. With option codes A, B and C and Value "B", index
            // ends at 1. An empty Value, or one that matches no code, leaves -1, so no segment is
            // selected.
            var index = -1; var count = 0;
            foreach (EFormDropdownOption option in ctrl.DropdownOptions)
            {
                buttonNames.Add(option.CodeDescription);

                if (!String.IsNullOrEmpty(ctrl.Value) && ctrl.Value == option.Code)
                {   
                    index = count;
                }

                count++;
            }

            tabButtonList.IsEnabled = (!FormInReadOnlyMode);
            tabButtonList.TabButtonsSource = buttonNames;
            // Set before the handler below is attached, so the initial selection does not call
            // CallControlChanged.
            tabButtonList.SelectedTabIndex = index;
            tabButtonList.SelectedTabIndexChanged += (object sender, SelectedTabIndexEventArgs e) =>
            {
                // An index of -1, as DisableChildControl sets when it resets this control, is
                // ignored, so this handler never clears the stored value.
                if (e.SelectedTabIndex > -1)
                {   
                    var CodeDesc = buttonNames[e.SelectedTabIndex];

                    // The segment is mapped back through its description, so if two options share
                    // a CodeDescription, the first one's Code is stored.
                    ctrl.Value = ((ctrl.DropdownOptions.Where(o => o.CodeDescription == CodeDesc)).FirstOrDefault()).Code;
                
                    (formControls.Where(o => o.Id == ctrl.Id)).FirstOrDefault().Value = ctrl.Value;

                    CallControlChanged(ctrl);
                }
            };

            MainStack.Children.Add(tabButtonList, 0, 1);
            Grid.SetColumnSpan(tabButtonList, 2);

            ParentStack.Children.Add(MainStack);
        }

        /// <summary>
        /// Adds a styled separator line with the standard top padding. It holds no value and has no
        /// handler.
        /// </summary>
        private void AddDivider(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);

            BoxView Divider = new BoxView
            {
                ClassId = ctrl.Id.ToString(),
                Style = (Style)Application.Current.Resources["separator"],
                Margin = new Thickness(0, PaddingTopDefault, 0, 0)
            };

            ParentStack.Children.Add(Divider);

            StackNo++;
        }

        /// <summary>
        /// Puts an empty numeric Entry and a DatePicker in the same grid cell, with only one
        /// visible at a time: the Entry stands for "no date" and the DatePicker shows a chosen
        /// date. A CLEAR button in column 1 returns the control to the empty state. Dates are
        /// stored as MM/dd/yyyy strings in the invariant culture.
        /// </summary>
        private void AddDatePicker(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);

            Grid MainStack = GetBlankGrid(GridLength.Star, 90);
            MainStack.ClassId = ctrl.Id.ToString();

            MainStack.Margin = new Thickness(ctrl.Indent ?? 0, PaddingTopDefault, 0, 0);

            Label FieldLabel = new Label
            {
                ClassId = ctrl.Id.ToString(),
                Text = ctrl.Label,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                Style = (Style)Application.Current.Resources["minorLabel"],
                Padding = new Thickness(0, 0, 0, 0),
                IsVisible = (!ctrl.HideLabel)
            };

            var FieldLabelStack = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Margin = 0,
                Spacing = 0
            };

            FieldLabelStack.Children.Add(FieldLabel);

            if (ctrl.IsRequired)
            {
                FieldLabelStack.Children.Add(new Label
                {
                    ClassId = ctrl.Id.ToString(),
                    Text = "  *",
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.WordWrap,
                    Style = (Style)Application.Current.Resources["minorLabel"],
                    Padding = new Thickness(5, 0, 0, 0),
                    IsVisible = (!ctrl.HideLabel),
                    TextColor = Xamarin.Forms.Color.Red
                });
            };

            MainStack.Children.Add(FieldLabelStack, 0, 0);
            Grid.SetColumnSpan(FieldLabelStack, 2);

            MainStack.RowDefinitions.Add(new RowDefinition { Height = Xamarin.Forms.GridLength.Auto });

            Entry BaseEntryBox = new Entry
            {
                ClassId = ctrl.Id.ToString(),
                IsEnabled = (!FormInReadOnlyMode),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Style = (Style)Application.Current.Resources["minorEntry"]
            };

            DatePicker dateBox = new DatePicker
            {
                ClassId = ctrl.Id.ToString(),
                IsEnabled = !FormInReadOnlyMode,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Style = (Style)Application.Current.Resources["minorEntry"],
            };

            BaseEntryBox.WidthRequest = 200;
            dateBox.WidthRequest = 200;

            dateBox.Format = "MM/dd/yyyy";
            dateBox.BackgroundColor = IxroliaColors.EntryBoxBGColor;

            if (!String.IsNullOrEmpty(ctrl.Value))
            {
                // ctrl.Value must parse with the invariant culture, which matches the MM/dd/yyyy
                // strings written by the handlers below.
                dateBox.Date = Convert.ToDateTime(ctrl.Value, CultureInfo.InvariantCulture);
                BaseEntryBox.IsVisible = false;
                dateBox.IsVisible = true;
            }
            else
            {
                BaseEntryBox.IsVisible = true;
                dateBox.IsVisible = false;
                // DateTime.MinValue lies below the picker's MinimumDate, so Xamarin.Forms clamps
                // Date to MinimumDate. The handlers below treat that value as "no date".
                dateBox.Date = DateTime.MinValue;
            }

            dateBox.DateSelected += (object sender, DateChangedEventArgs e) =>
            {
                ctrl.Value = e.NewDate.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);

                // A date equal to MinimumDate is the empty marker and is stored as an empty string
                // instead of a formatted date.
                if (dateBox.Date == dateBox.MinimumDate)
                {
                    ctrl.Value = String.Empty;
                }

                (formControls.Where(o => o.Id == ctrl.Id)).FirstOrDefault().Value = ctrl.Value;

                CallControlChanged(ctrl);
            };

            // Whenever the date falls back to MinimumDate, for example after DisableChildControl
            // or CLEAR sets DateTime.MinValue, the empty Entry takes its place again.
            dateBox.PropertyChanged += delegate
            {
                if (dateBox.Date == dateBox.MinimumDate)
                {
                    BaseEntryBox.IsVisible = true;
                    dateBox.IsVisible = false;
                }
            };

            MainStack.Children.Add(dateBox, 0, 1);

            BaseEntryBox.Keyboard = Keyboard.Numeric;
            BaseEntryBox.Text = "";
            BaseEntryBox.IsEnabled = !FormInReadOnlyMode;

            // In read-only mode no focus handler is attached, so the Entry never opens the picker.
            if (!FormInReadOnlyMode)
            {
                // Focusing the empty Entry swaps it for the DatePicker, preset to today, and moves
                // focus to the picker so it opens straight away.
                BaseEntryBox.Focused += (s, e) =>
                {
                    BaseEntryBox.IsVisible = false;
                    dateBox.Date = DateTime.Now;
                    ctrl.Value = DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                    dateBox.IsVisible = true;

                    // On iOS, both views are unfocused and the picker is refocused in a later
                    // main-thread pass instead of inside this handler. Other platforms focus the
                    // picker directly.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        Device.BeginInvokeOnMainThread(() =>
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
            }

            // Added after the DatePicker into the same cell (0,1), so while visible it is drawn
            // over the picker.
            MainStack.Children.Add(BaseEntryBox, 0, 1);

            Button clearButton = new Button
            {
                HorizontalOptions = LayoutOptions.Start,
                IsEnabled = (!FormInReadOnlyMode),
                Text = "CLEAR",
                ClassId = ctrl.Id.ToString()
            };

            // Clearing sets the model and the views to the empty state and reports the change just
            // like a new selection.
            clearButton.Clicked += (object sender, EventArgs e) =>
            {
                ctrl.Value = string.Empty;
                dateBox.Date = DateTime.MinValue;
                BaseEntryBox.IsVisible = true;
                dateBox.IsVisible = false;

                (formControls.Where(o => o.Id == ctrl.Id)).FirstOrDefault().Value = ctrl.Value;

                CallControlChanged(ctrl);
            };

            MainStack.Children.Add(clearButton, 1, 1);

            ParentStack.Children.Add(MainStack);
        }

        /// <summary>
        /// Single-line text input spanning both columns. The model follows the text on every
        /// change.
        /// </summary>
        private void AddTextbox(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);

            Grid MainStack = GetBlankGrid(GridLength.Star, GridLength.Star);
            MainStack.ClassId = ctrl.Id.ToString();
            MainStack.HorizontalOptions = LayoutOptions.StartAndExpand;
            MainStack.Margin = new Thickness(ctrl.Indent ?? 0, PaddingTopDefault, 0, 0);

            Label FieldLabel = new Label
            {
                ClassId = ctrl.Id.ToString(),
                Text = ctrl.Label,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                LineBreakMode = LineBreakMode.WordWrap,
                Style = (Style)Application.Current.Resources["minorLabel"],
                Padding = new Thickness(0, 0, 0, 0),
                IsVisible = (!ctrl.HideLabel)
            };

            var FieldLabelStack = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Margin = 0,
                Spacing = 0
            };

            FieldLabelStack.Children.Add(FieldLabel);

            if (ctrl.IsRequired)
            {
                FieldLabelStack.Children.Add(new Label
                {
                    ClassId = ctrl.Id.ToString(),
                    Text = "  *",
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.WordWrap,
                    Style = (Style)Application.Current.Resources["minorLabel"],
                    Padding = new Thickness(5, 0, 0, 0),
                    IsVisible = (!ctrl.HideLabel),
                    TextColor = Xamarin.Forms.Color.Red
                });
            };

            MainStack.Children.Add(FieldLabelStack, 0, 0);
            Grid.SetColumnSpan(FieldLabelStack, 2);

            MainStack.RowDefinitions.Add(new RowDefinition { Height = Xamarin.Forms.GridLength.Auto });

            Entry BaseEntryBox = new Entry
            {
                ClassId = ctrl.Id.ToString(),
                IsEnabled = (!FormInReadOnlyMode),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = (Style)Application.Current.Resources["minorEntry"]
            };

            // A null value shows as empty text. The text is set before TextChanged is attached, so
            // filling it in at first is not reported.
            BaseEntryBox.Text = ctrl.Value ?? string.Empty;
            BaseEntryBox.IsEnabled = !FormInReadOnlyMode;

            BaseEntryBox.WidthRequest = 400;

            // Fires on each keystroke and also on changes made in code, such as
            // DisableChildControl clearing the text, so CallControlChanged runs for those as well.
            BaseEntryBox.TextChanged += (s, e) =>
            {
                ctrl.Value = e.NewTextValue;
                (formControls.Where(o => o.Id == ctrl.Id)).FirstOrDefault().Value = ctrl.Value;

                CallControlChanged(ctrl);
            };

            MainStack.Children.Add(BaseEntryBox, 0, 1);
            Grid.SetColumnSpan(BaseEntryBox, 2);

            ParentStack.Children.Add(MainStack);
        }

        /// <summary>
        /// Same layout as AddTextbox, but uses an Editor that grows as its text changes.
        /// </summary>
        private void AddMultilineInput(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);

            Grid MainStack = GetBlankGrid(GridLength.Star, GridLength.Star);
            MainStack.ClassId = ctrl.Id.ToString();
            MainStack.Margin = new Thickness(ctrl.Indent ?? 0, PaddingTopDefault, 0, 0);

            Label FieldLabel = new Label
            {
                ClassId = ctrl.Id.ToString(),
                Text = ctrl.Label,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                Style = (Style)Application.Current.Resources["minorLabel"],
                Padding = new Thickness(0, 0, 0, 0),
                IsVisible = (!ctrl.HideLabel)
            };

            var FieldLabelStack = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Margin = 0,
                Spacing = 0
            };

            FieldLabelStack.Children.Add(FieldLabel);

            if (ctrl.IsRequired)
            {
                FieldLabelStack.Children.Add(new Label
                {
                    ClassId = ctrl.Id.ToString(),
                    Text = "  *",
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.WordWrap,
                    Style = (Style)Application.Current.Resources["minorLabel"],
                    Padding = new Thickness(5, 0, 0, 0),
                    IsVisible = (!ctrl.HideLabel),
                    TextColor = Xamarin.Forms.Color.Red
                });
            };

            MainStack.Children.Add(FieldLabelStack, 0, 0);
            Grid.SetColumnSpan(FieldLabelStack, 2);

            MainStack.RowDefinitions.Add(new RowDefinition { Height = Xamarin.Forms.GridLength.Auto });

            var BaseEntryBox = new Editor
            {
                ClassId = ctrl.Id.ToString(),
                IsEnabled = !FormInReadOnlyMode,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = (Style)Application.Current.Resources["minorEntry"],
                Text = ctrl.Value ?? string.Empty,
                AutoSize = EditorAutoSizeOption.TextChanges,
            };

            BaseEntryBox.IsEnabled = !FormInReadOnlyMode;

            BaseEntryBox.WidthRequest = 400;

            // Each edit is written back and reported. The initial Text was set in the initializer,
            // before this handler existed, so it is not reported.
            BaseEntryBox.TextChanged += (s, e) =>
            {
                ctrl.Value = e.NewTextValue;
                (formControls.Where(o => o.Id == ctrl.Id)).FirstOrDefault().Value = ctrl.Value;

                CallControlChanged(ctrl);
            };

            MainStack.Children.Add(BaseEntryBox, 0, 1);
            Grid.SetColumnSpan(BaseEntryBox, 2);

            ParentStack.Children.Add(MainStack);
        }

        /// <summary>
        /// async void: the Image is added to the layout at once so it keeps its place among the
        /// controls. The attachment fills it in after the service call returns, and callers do not
        /// wait for that.
        /// </summary>
        private async void AddImage(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            Utilities.DebugTrace(nameof(AddImage));

            EFormAttachmentDTO Data = new EFormAttachmentDTO();

            Image Attachment = new Image
            {
                ClassId = ctrl.Id.ToString(),
                Margin = new Thickness(ctrl.Indent ?? 0, PaddingTopDefault, 0, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Aspect = Aspect.AspectFit,
                VerticalOptions= LayoutOptions.Start
            };

            ParentStack.Children.Add(Attachment);

            // Only positive attachment ids are fetched; otherwise Data stays the new empty DTO.
            if (ctrl.AttachmentId.GetValueOrDefault() > 0)
            {
                Data = await Globals.SisService.GetEFormAttachment(ctrl.AttachmentId.GetValueOrDefault());

                if (Data != null)
                {
                    // The attachment is also recorded in Attachments, where Sequence continues the
                    // list: with two entries already present it gets 3. IsPDF is set when the MIME
                    // type contains "pdf" in any letter case.
                    Attachments.Add(new MergeDigitalContentDTO
                    {
                        IsAttachment = false,
                        Name = Data.Name,
                        base64 = Data.FileDataBase64,
                        IsPDF = Data.MIMEType.ToLower().Contains("pdf"),
                        Id = ctrl.AttachmentId.GetValueOrDefault(),
                        Sequence = Attachments.Count() + 1
                    });
                }
            }


            // No source is set when the fetch returned null or the data carries no base64 content.
            if ((Data != null) && !String.IsNullOrEmpty(Data.FileDataBase64))
            {
                Attachment.Source = Utilities.ImageFromBase64(Data.FileDataBase64, true);
            }
        }
    }
}
