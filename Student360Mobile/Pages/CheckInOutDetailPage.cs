/*
 * Builds in code the layout for one attachment entry: a grid with four auto-height rows and two
 * columns. The left column shows the bound item's file name (underlined and tappable), its
 * description, file type and upload time. A 40-unit right column holds a tappable delete icon and
 * caption, and a separator runs along the bottom row. Both tap handlers on the page get the bound
 * item itself as the parameter, so they know which attachment was tapped. Styles come from
 * GetStyle, which looks in the page's resources before the application's.
 */
#pragma warning disable 1591

using Xamarin.Forms;

namespace Student360Mobile.Pages {
    public partial class CheckInOutDetailPage : global::Xamarin.Forms.ContentPage {
        
        /// <summary>
        /// Each call returns a fresh, unshared tree. Any binding without an explicit source
        /// resolves against whatever BindingContext the returned grid is given.
        /// </summary>
        private object LoadDataTemplate() {
            Grid rootParentGrid = new Grid();
            rootParentGrid.RowSpacing = 0d;
            rootParentGrid.Margin = new Thickness(0d, 5d, 0d, 3d);
            // Rows are used as follows: 0 holds the name and description, 1 the file type, 2 the
            // upload date and 3 the separator.
            rootParentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootParentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootParentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootParentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // The star column takes all width left after the fixed 40-unit column that holds the
            // delete control.
            rootParentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            rootParentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40d) });

            StackLayout AttachmentInfo = new StackLayout();
            Grid.SetColumn(AttachmentInfo, 0);
            Grid.SetRow(AttachmentInfo, 0);
            TapGestureRecognizer AttachmentInfoGestureRecognizer = new TapGestureRecognizer();
            AttachmentInfoGestureRecognizer.Tapped += new global::System.EventHandler(this.AttachmentFileName_Tapped);
            // Binding to "." makes the whole bound item the CommandParameter, which reaches
            // AttachmentFileName_Tapped through the tap event arguments.
            AttachmentInfoGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            AttachmentInfo.GestureRecognizers.Add(AttachmentInfoGestureRecognizer);

            global::Student360Mobile.CustomControls.UnderlineableLabel AttachmentFileName = new global::Student360Mobile.CustomControls.UnderlineableLabel();
            AttachmentFileName.SetBinding(Label.TextProperty, new Binding("FileName"));
            AttachmentFileName.Style = GetStyle("sectionHeaderLabel");
            AttachmentFileName.TextColor = Color.Blue;
            // Underlining is switched on through the custom control's bindable property rather
            // than a Label setting.
            AttachmentFileName.SetValue(global::Student360Mobile.CustomControls.UnderlineableLabel.UnderlinedProperty, true);
            AttachmentInfo.Children.Add(AttachmentFileName);

            Label AttachmentDescriptionLabel = new Label();
            AttachmentDescriptionLabel.Style = GetStyle("minorLabel");
            // A cap of two lines keeps a long description from stretching the row. Extra text is
            // cut off.
            AttachmentDescriptionLabel.MaxLines = 2;
            AttachmentDescriptionLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            AttachmentDescriptionLabel.SetBinding(Label.TextProperty, new Binding("AttachmentDescription"));
            AttachmentInfo.Children.Add(AttachmentDescriptionLabel);
            rootParentGrid.Children.Add(AttachmentInfo);

            StackLayout DocumentTypeDetails = new StackLayout();
            Grid.SetColumn(DocumentTypeDetails, 0);
            Grid.SetRow(DocumentTypeDetails, 1);
            DocumentTypeDetails.Orientation = StackOrientation.Horizontal;
            Label DocumentTypeLabel = new Label();
            DocumentTypeLabel.Text = "File Type";
            DocumentTypeLabel.Style = GetStyle("minorLabel");
            DocumentTypeDetails.Children.Add(DocumentTypeLabel);
            Label DocuemntTypeDetailsLabel = new Label();
            DocuemntTypeDetailsLabel.SetBinding(Label.TextProperty, new Binding("DocumentType"));
            DocuemntTypeDetailsLabel.Style = GetStyle("minorLabel");
            DocumentTypeDetails.Children.Add(DocuemntTypeDetailsLabel);
            rootParentGrid.Children.Add(DocumentTypeDetails);

            StackLayout AddedTimeDetails = new StackLayout();
            Grid.SetColumn(AddedTimeDetails, 0);
            Grid.SetRow(AddedTimeDetails, 2);
            AddedTimeDetails.Orientation = StackOrientation.Horizontal;
            Label AddedTimeLabel = new Label();
            AddedTimeLabel.Text = "Uploaded Date";
            AddedTimeLabel.Style = GetStyle("minorLabel");
            AddedTimeDetails.Children.Add(AddedTimeLabel);
            Label AddedTimeDetailsLabel = new Label();
            // The format gives a two-digit month, day and year, then a 12-hour clock with an AM/PM
            // designator. It applies to the value of AttachmentAddedOn when that value is a date
            // type.
            AddedTimeDetailsLabel.SetBinding(Label.TextProperty, new Binding("AttachmentAddedOn", stringFormat: "{0:MM/dd/yy hh:mm tt}"));
            AddedTimeDetailsLabel.Style = GetStyle("minorLabel");
            AddedTimeDetails.Children.Add(AddedTimeDetailsLabel);
            rootParentGrid.Children.Add(AddedTimeDetails);

            StackLayout DeleteAttachmentTapView = new StackLayout();
            Grid.SetRow(DeleteAttachmentTapView, 0);
            Grid.SetColumn(DeleteAttachmentTapView, 1);
            // Spanning rows 0 to 2 centres the delete control beside the three info rows and
            // leaves the separator row free.
            Grid.SetRowSpan(DeleteAttachmentTapView, 3);
            DeleteAttachmentTapView.VerticalOptions = LayoutOptions.CenterAndExpand;
            DeleteAttachmentTapView.HorizontalOptions = LayoutOptions.CenterAndExpand;
            TapGestureRecognizer DeleteAttachmentIconGesture = new TapGestureRecognizer();
            DeleteAttachmentIconGesture.Tapped += new global::System.EventHandler(this.DeleteAttachment_Tapped);
            // As with the file-name tap, DeleteAttachment_Tapped receives the bound item, so it
            // can tell which attachment to act on.
            DeleteAttachmentIconGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            DeleteAttachmentTapView.GestureRecognizers.Add(DeleteAttachmentIconGesture);

            Label DeleteAttachmentLabel = new Label();
            // The icon glyph binds to the object named "vm", found when this method runs, instead
            // of the attachment item. All entries therefore show the same glyph.
            DeleteAttachmentLabel.SetBinding(Label.TextProperty, new Binding("DeleteIconFont", source: this.FindByName<object>("vm")));
            DeleteAttachmentLabel.HeightRequest = 28d;
            DeleteAttachmentLabel.Margin = new Thickness(0d, 5d, 0d, 0d);
            DeleteAttachmentLabel.HorizontalOptions = LayoutOptions.Center;
            DeleteAttachmentLabel.VerticalTextAlignment = TextAlignment.Center;
            DeleteAttachmentLabel.TextColor = Color.Black;
            DeleteAttachmentLabel.Style = GetStyle("menuIcon");
            DeleteAttachmentTapView.Children.Add(DeleteAttachmentLabel);

            Label DeleteAttachmentText = new Label();
            DeleteAttachmentText.Margin = new Thickness(0d, 3d, 0d, 0d);
            DeleteAttachmentText.Style = GetStyle("minorLabel");
            DeleteAttachmentText.HorizontalOptions = LayoutOptions.Center;
            DeleteAttachmentText.VerticalTextAlignment = TextAlignment.Center;
            // The caption is translated once while the tree is built, using a null service
            // provider. It is not refreshed afterwards.
            DeleteAttachmentText.Text = (string)((global::Xamarin.Forms.Xaml.IMarkupExtension)new TranslateExtension { Text = "Delete" }).ProvideValue(null);
            DeleteAttachmentTapView.Children.Add(DeleteAttachmentText);
            rootParentGrid.Children.Add(DeleteAttachmentTapView);

            BoxView bxs = new BoxView();
            Grid.SetRow(bxs, 3);
            Grid.SetColumn(bxs, 0);
            // Spanning both columns draws the separator under the delete control as well as the
            // text.
            Grid.SetColumnSpan(bxs, 2);
            bxs.Style = GetStyle("separator");
            rootParentGrid.Children.Add(bxs);
            return rootParentGrid;
        }

        /// <summary>
        /// Page resources win over application resources. If the page has no Resources, or the key
        /// is missing there, the lookup falls back to Application.Current.Resources. A key missing
        /// from both makes that indexer throw. A resource that is not a Style makes the cast fail.
        /// </summary>
        private Style GetStyle(string key) {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return (Style)value;
            return (Style)Application.Current.Resources[key];
        }
    }
}
#pragma warning restore 1591
