/*
 * Builds the choice, link and file controls of an e-form page from EFormControl descriptions and
 * wires their edits back into the shared form state. Most builders wrap the control in a grid
 * whose ClassId is the control's Id, indent it by Indent, put the label in row 0 with a red
 * asterisk for required fields, and append the result to ParentStack. Edits write the new value
 * both to the passed control and to the formControls entry with the same Id, then go through
 * CallControlChanged, which runs the page's visibility, refresh, tab and button updates in a fixed
 * order. In read-only mode the inputs are disabled.
 */
using Acr.UserDialogs;
using Newtonsoft.Json.Linq;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Student360Mobile.CustomControls;
using Student360Mobile.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Auth;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using iOSSpecific = Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
namespace Student360Mobile
{
    public partial class EFormEntry : ContentPage {
        /// <summary>
        /// Renders a link-style label that fetches the attachment by AttachmentId only when tapped,
        /// then opens it with Utilities.ShowDocument.
        /// </summary>
        private void DownloadFile(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            Utilities.DebugTrace(System.Reflection.MethodBase.GetCurrentMethod().Name);

            var label = new UnderlineableLabel() {
                Text = ctrl.Label,
                ClassId = ctrl.Id.ToString(),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.WordWrap,
                TextColor = Color.Blue,
                TextType = TextType.Text,
                Style = (Style)Application.Current.Resources["minorLabel"],
                Padding = new Thickness((double)ctrl.Indent.GetValueOrDefault(),(double)PaddingTopDefault,0,0),
                IsVisible = true,
                IsEnabled = (!this.FormInReadOnlyMode)
            };
                        
            ParentStack.Children.Add(label);

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += async (s, e) =>
            {
                // The loading indicator covers only the service call, and ShowDocument runs after
                // the indicator is hidden.
                UserDialogs.Instance.ShowLoading();
                var attachment = await Globals.SisService.GetEFormAttachment(ctrl.AttachmentId.GetValueOrDefault());
                UserDialogs.Instance.HideLoading();
                await Utilities.ShowDocument(attachment.Name, attachment.FileDataBase64, attachment.MIMEType);
            };
            // In read-only mode the tap recognizer is never attached, so the label is inert as
            // well as disabled.
            if (!this.FormInReadOnlyMode)
            {
                label.GestureRecognizers.Add(tapGestureRecognizer);
            }
        }

        /// <summary>
        /// Lays out the label in row 0 and one option per row below it, each option being a radio
        /// button followed by its description.
        /// </summary>
        private void AddAddRadioButton(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            Utilities.DebugTrace(System.Reflection.MethodBase.GetCurrentMethod().Name);

            var RadioGrid = GetBlankGrid(GridLength.Star, GridLength.Star);
            RadioGrid.ClassId = ctrl.Id.ToString();
            RadioGrid.Margin = new Thickness((double)ctrl.Indent.GetValueOrDefault(), (double)PaddingTopDefault, 0, 0);

            var Radiolbl = new Label() {
                ClassId = ctrl.Id.ToString(),
                Text = ctrl.Label,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                IsVisible = !(ctrl.HideLabel),
                Style = (Style)Application.Current.Resources["minorLabel"],
                Padding = new Thickness(0, 0, 0, 0)
            };

            StackLayout LBLStack = new StackLayout() { Orientation=StackOrientation.Horizontal, Margin=0,  Spacing=0};
            LBLStack.Children.Add(Radiolbl);
            if (ctrl.IsRequired == true)
            {
                LBLStack.Children.Add(new Label() { ClassId = ctrl.Id.ToString(), Text = "  *", VerticalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.WordWrap, IsVisible = !(ctrl.HideLabel), Style = (Style)Application.Current.Resources["minorLabel"], Padding = new Thickness(5, 0, 0, 0), TextColor=Color.Red });
            }
            RadioGrid.Children.Add(LBLStack, 0, 0);
            Grid.SetColumnSpan(LBLStack,2);
            int row = 1;
            foreach (EFormDropdownOption item in ctrl.DropdownOptions)
            {
                // GetBlankGrid supplies row 0 for the label, and each option adds one Auto row, so
                // three options give four rows.
                RadioGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                StackLayout ITMStack = new StackLayout() { Orientation = StackOrientation.Horizontal, Margin = 0, Spacing = 0 };
                // GroupName is the control's Id, so the options of this control are mutually
                // exclusive while separate radio controls on the page stay independent. Value
                // carries the option Code that is compared with the stored value.
                RadioButton rbt = new RadioButton()
                {
                    ClassId = ctrl.Id.ToString(),
                    IsEnabled = (!this.FormInReadOnlyMode),
                    GroupName = ctrl.Id.ToString(),
                    BorderColor = Color.Black,
                    TextColor = Color.Black,
                    BackgroundColor = Color.Transparent,
                    Value = item.Code,
                };
                rbt.CheckedChanged += Rbt_CheckedChanged;
                // The handler is attached before IsChecked is set, so the option matching the
                // stored value (a Value of "B" checks the option whose Code is "B") raises
                // CheckedChanged while the control is being built. Options left unchecked raise
                // nothing, because false is already the default.
                rbt.IsChecked = (!string.IsNullOrEmpty(ctrl.Value) && ctrl.Value == item.Code ? true : false);
                ITMStack.Children.Add(rbt);
                ITMStack.Children.Add(new Label(){ ClassId = ctrl.Id.ToString(), Text = item.CodeDescription, VerticalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.WordWrap, Style = (Style)Application.Current.Resources["minorLabel"], Padding = new Thickness(0, 0, 0, 0) });
                TapGestureRecognizer tapGestureRecognizer1 = new TapGestureRecognizer();
                // Taps anywhere on the option row, including its description label, go to
                // radioBtnContainer_Tapped.
                tapGestureRecognizer1.Tapped += radioBtnContainer_Tapped;

                ITMStack.GestureRecognizers.Add(tapGestureRecognizer1);
                RadioGrid.Children.Add(ITMStack, 0, row);
                Grid.SetColumnSpan(ITMStack,2);
                row++;
            };

            ParentStack.Children.Add(RadioGrid);
        }

        /// <summary>
        /// Lays out the label in row 0 and a picker of the control's options in row 1, preselecting
        /// the option that matches the stored value.
        /// </summary>
        private void AddDropDown(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            Utilities.DebugTrace(System.Reflection.MethodBase.GetCurrentMethod().Name);

            var blankGrid = GetBlankGrid(GridLength.Star, GridLength.Star);
            blankGrid.ClassId = ctrl.Id.ToString();
            blankGrid.Margin = new Thickness((double)ctrl.Indent.GetValueOrDefault(), (double)PaddingTopDefault, 0, 0);

            var lbl = new Label() {
                ClassId = ctrl.Id.ToString(),
                Text = ctrl.Label,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                IsVisible = !(ctrl.HideLabel),
                Style = (Style)Application.Current.Resources["minorLabel"],
                Padding = new Thickness(0, 0, 0, 0)
            };

            StackLayout LBLStack = new StackLayout() { Orientation=StackOrientation.Horizontal, Margin=0, Spacing=0};
            LBLStack.Children.Add(lbl);
            if (ctrl.IsRequired == true)
            {
                LBLStack.Children.Add(new Label() { ClassId = ctrl.Id.ToString(), Text = "  *", VerticalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.WordWrap, IsVisible = !(ctrl.HideLabel), Style = (Style)Application.Current.Resources["minorLabel"], Padding = new Thickness(5, 0, 0, 0), TextColor=Color.Red });
            }
            blankGrid.Children.Add(LBLStack, 0, 0);
            Grid.SetColumnSpan(LBLStack,2);

            blankGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

            var picker = new Picker()
            {
                VerticalOptions = LayoutOptions.End,
                ClassId = ctrl.Id.ToString(),
                IsEnabled = (!this.FormInReadOnlyMode),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Style = (Style)Application.Current.Resources["minorPicker"],
            };

            // On iOS the picker commits its selection only when the user closes it, so
            // SelectedIndexChanged fires once per choice rather than while scrolling.
            iOSSpecific.Picker.SetUpdateMode(picker.On<iOS>(), iOSSpecific.UpdateMode.WhenFinished);
            picker.WidthRequest = 350;

            picker.ItemsSource = ctrl.DropdownOptions.ToList();
            picker.ItemDisplayBinding = new Binding("CodeDescription");
           
             // Index 0 is the fallback when the stored value matches no option Code. With options
             // coded "", "Y" and "N", a stored "Y" selects the second option and a stored "Z"
             // keeps the first. An empty value selects the first option whose Code or
             // CodeDescription is empty, and null is assigned when there is none.
             picker.SelectedIndex = 0;
            if (!string.IsNullOrEmpty(ctrl.Value) && ctrl.DropdownOptions.Where(o => o.Code == ctrl.Value).Any())
            {                
                picker.SelectedItem = ctrl.DropdownOptions.Where(o => o.Code == ctrl.Value).FirstOrDefault();
            }
            else if (string.IsNullOrEmpty(ctrl.Value))
            {
                picker.SelectedItem = ctrl.DropdownOptions.Where(o => String.IsNullOrEmpty(o.Code) || String.IsNullOrEmpty(o.CodeDescription)).FirstOrDefault();
            }
            // The handler is subscribed after the initial selection, so building the picker raises
            // no change, and a null selection is ignored.
            picker.SelectedIndexChanged += (s, e) =>
            {
                var sel = ((Picker)s).SelectedItem;
                if (sel!=null)
                {
                    ctrl.Value = ((EFormDropdownOption)sel).Code;
                    formControls.Where(o => o.Id == ctrl.Id).FirstOrDefault().Value = ctrl.Value;
                    CallControlChanged(ctrl);
                }
            };

            blankGrid.Children.Add(picker, 0, 1);
            Grid.SetColumnSpan(picker,2);
            ParentStack.Children.Add(blankGrid);
        }

        /// <summary>
        /// The method is async void, so RenderControl resumes at the first await without waiting
        /// for the attachment. The file name then goes in a read-only entry beside a button that
        /// toggles between picking a file and removing it.
        /// </summary>
        private async void AddFileUploader(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            Utilities.DebugTrace(nameof(AddFileUploader));
            // The grid has a star column and a fixed 90-unit column, and the button sits in the
            // second one.
            var childGrid = GetBlankGrid(GridLength.Star, new GridLength(90));
            childGrid.ClassId = ctrl.Id.ToString();
            childGrid.Margin = new Thickness((double)ctrl.Indent.GetValueOrDefault(), (double)PaddingTopDefault, 0, 0);

            var lbl = new Label()
            {
                ClassId = ctrl.Id.ToString(),
                Text = ctrl.Label,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                IsVisible = !(ctrl.HideLabel),
                Style = (Style)Application.Current.Resources["minorLabel"],
                Padding = new Thickness(0, 0, 0, 0)
            };

            StackLayout LBLStack = new StackLayout() { Orientation = StackOrientation.Horizontal, Margin = 0, Spacing = 0 };
            LBLStack.Children.Add(lbl);
            if (ctrl.IsRequired == true)
            {
                LBLStack.Children.Add(new Label() { ClassId = ctrl.Id.ToString(), Text = "  *", VerticalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.WordWrap, IsVisible = !(ctrl.HideLabel), Style = (Style)Application.Current.Resources["minorLabel"], Padding = new Thickness(5, 0, 0, 0), TextColor = Color.Red });
            }
            childGrid.Children.Add(LBLStack,0,0);
            Grid.SetColumnSpan(LBLStack,2);

            childGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

            // Added before the attachment is fetched, so the controls after it keep their places.
            ParentStack.Children.Add(childGrid);

            EFormAttachmentDTO attachMent = new EFormAttachmentDTO();

            // A saved attachment is fetched from the service and also appended to Attachments with
            // the next sequence number, so two entries already present give Sequence 3. IsPDF is
            // true when the MIME type contains "pdf" in any letter case.
            if (ctrl.AttachmentId > 0)
            {
                attachMent = await Globals.SisService.GetEFormAttachment((int)ctrl.AttachmentId);
                Attachments.Add(new MergeDigitalContentDTO { IsAttachment = true, Name = attachMent.OriginalFileName, base64 = attachMent.FileDataBase64, IsPDF = attachMent.MIMEType.ToLower().Contains("pdf"),Id=(int)ctrl.AttachmentId,Sequence=Attachments.Count()+1});
            }
            else if (ctrl.Attachment != null && !string.IsNullOrEmpty(ctrl.Attachment.Name) && ctrl.Attachment.ID == 0)
            {
                // An unsaved attachment has ID 0 and is already held on the control, so it is
                // shown without a service call.
                attachMent = ctrl.Attachment;
            }

            BaseEntry BaseEntryBox = new BaseEntry {
                ClassId = ctrl.Id.ToString(),
                IsReadOnly = true,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = 300,
                Style = (Style)Application.Current.Resources["minorEntry"]
            };

            // The button text doubles as the uploader's state: BROWSE means no file and DELETE
            // means a file is present, and the click handler branches on that text.
            string BtnText = "BROWSE";

            if (attachMent != null && !string.IsNullOrEmpty(attachMent.OriginalFileName))
            {
                BaseEntryBox.Text = attachMent.OriginalFileName;
                BtnText = "DELETE";
            }
            childGrid.Children.Add(BaseEntryBox,0,1);
            Grid.SetColumnSpan(BaseEntryBox, 2);

            var btnBrowse = new Button
            {
                Text = BtnText,
                ClassId = ctrl.Id.ToString(),
                IsEnabled = (!this.FormInReadOnlyMode),
                HorizontalOptions=LayoutOptions.Start,
                Padding = new Thickness(5, 0, 0, 0),
                                
            };

            btnBrowse.Clicked += async delegate (object sender, EventArgs e) {

                if (btnBrowse.Text == "BROWSE")
                {
                    // The button only switches to DELETE if ctrl.Value is non-empty once
                    // GetFileFromDevice returns; otherwise nothing changes here.
                    await GetFileFromDevice(ctrl, BaseEntryBox);                  
                    if (!string.IsNullOrEmpty(ctrl.Value))
                    {
                        (sender as Button).Text = "DELETE";                        
                        BaseEntryBox.Text = ctrl.Value;
                        CallControlChanged(ctrl);
                    }
                }
                else
                {
                    // Removing a file clears the value, the attachment and the id on both the
                    // passed control and its formControls entry, so later reads of either see no
                    // file.
                    ctrl.Value = string.Empty;
                    ctrl.Attachment = null;
                    ctrl.AttachmentId = 0;

                    (sender as Button).Text = "BROWSE";
                    BaseEntryBox.Text = "";
                    formControls.Where(o => o.Id == ctrl.Id).FirstOrDefault().AttachmentId = 0;
                    formControls.Where(o => o.Id == ctrl.Id).FirstOrDefault().Value = ctrl.Value;
                    formControls.Where(o => o.Id == ctrl.Id).FirstOrDefault().Attachment = null;
                    CallControlChanged(ctrl);
                }

                

            };

            // The button shares row 1 with the entry and starts in the 90-wide second column.
            childGrid.Children.Add(btnBrowse,1,1);
            Grid.SetColumnSpan(btnBrowse, 2);
        }

        /// <summary>
        /// Returns a grid with one Auto row, the two given column widths and zero spacing; callers
        /// add further rows for content below the label.
        /// </summary>
        private Grid GetBlankGrid(GridLength firstColWidth, GridLength secondColWidth)
        {
            var grid = new Grid()
            {
                RowDefinitions = { new RowDefinition {Height=GridLength.Auto }   },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = firstColWidth },
                    new ColumnDefinition { Width = secondColWidth }
                },
                RowSpacing = 0,
                ColumnSpacing = 0
            };

            return grid;
        }

       
        /// <summary>
        /// The dropdown, uploader and checkbox handlers call this after the new value is stored,
        /// and the steps run in this order each time.
        /// </summary>
        private void CallControlChanged(EFormControl ctrl)
        {       
            ShowHideChildItemsRecersive(CurrentPage, null, null, ctrl);
            ControlAndChildRefresh(ctrl);
            HideTabPages_ByParentCondition(ctrl);
            DisableButtons();
        }

        /// <summary>
        /// Refreshes the control's own elements, then recurses depth first into every formControls
        /// entry whose ParentObjectId matches its Id. With A as parent of B and B as parent of C,
        /// the order is A, B, C. Ids are compared as strings.
        /// </summary>
        private void ControlAndChildRefresh(EFormControl ctrl)
        { 
            RefreshForm(formStack, null, ctrl.Id.ToString(), null);
            foreach (var ChildCtrl in formControls.Where(o => o.ParentObjectId.ToString() == ctrl.Id.ToString()))
            {
                ControlAndChildRefresh(ChildCtrl);
            }
        }
    }
}
