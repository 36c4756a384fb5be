#pragma warning disable 1591

namespace Student360Mobile.Pages {
    using System;
    using Xamarin.Forms;
    using Student360Mobile.CustomControls;
    
    
    public partial class AbsentNoticeDetailsPage : global::Xamarin.Forms.ContentPage {
        private sealed partial class AttachmentListScope {
            internal sealed partial class AttachmentRowTemplate {
                internal AbsentNoticeDetailsPage root;
                internal object LoadDataTemplate() {
                    var grid = new Grid() {
                        RowSpacing = 0, 
                        Margin = new Thickness(0, 5, 0, 3), 
                        RowDefinitions = {
                            new RowDefinition() { Height = GridLength.Auto }, 
                            new RowDefinition() { Height = GridLength.Auto }, 
                            new RowDefinition() { Height = GridLength.Auto }, 
                            new RowDefinition() { Height = GridLength.Auto }
                        }, 
                        ColumnDefinitions = {
                            new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }, 
                            new ColumnDefinition() { Width = new GridLength(40) }
                        }
                    };

                    var fileStack = new StackLayout();
                    Grid.SetColumn(fileStack, 0);
                    Grid.SetRow(fileStack, 0);
                    var fileTap = new TapGestureRecognizer();
                    fileTap.Tapped += root.AttachmentFileName_Tapped;
                    fileTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                    fileStack.GestureRecognizers.Add(fileTap);

                    var fileNameLabel = new UnderlineableLabel() {
                        Style = FindStyle("sectionHeaderLabel"), 
                        TextColor = Color.Blue
                    };
                    fileNameLabel.SetBinding(Label.TextProperty, new Binding("FileName"));
                    fileNameLabel.SetValue(UnderlineableLabel.UnderlinedProperty, true);
                    fileStack.Children.Add(fileNameLabel);

                    var descriptionLabel = new Label() {
                        Style = FindStyle("minorLabel"), 
                        MaxLines = 2, 
                        HorizontalOptions = LayoutOptions.StartAndExpand
                    };
                    descriptionLabel.SetBinding(Label.TextProperty, new Binding("AttachmentDescription"));
                    fileStack.Children.Add(descriptionLabel);
                    grid.Children.Add(fileStack);

                    var typeStack = new StackLayout() {
                        Orientation = StackOrientation.Horizontal
                    };
                    Grid.SetColumn(typeStack, 0);
                    Grid.SetRow(typeStack, 1);
                    typeStack.Children.Add(new Label() {
                        Text = "File Type", 
                        Style = FindStyle("minorLabel")
                    });
                    var typeLabel = new Label() {
                        Style = FindStyle("minorLabel")
                    };
                    typeLabel.SetBinding(Label.TextProperty, new Binding("DocumentType"));
                    typeStack.Children.Add(typeLabel);
                    grid.Children.Add(typeStack);

                    var dateStack = new StackLayout() {
                        Orientation = StackOrientation.Horizontal
                    };
                    Grid.SetColumn(dateStack, 0);
                    Grid.SetRow(dateStack, 2);
                    dateStack.Children.Add(new Label() {
                        Text = "Uploaded Date", 
                        Style = FindStyle("minorLabel")
                    });
                    var dateLabel = new Label() {
                        Style = FindStyle("minorLabel")
                    };
                    dateLabel.SetBinding(Label.TextProperty, new Binding("AttachmentAddedOn", stringFormat: "{0:MM/dd/yy hh:mm tt}"));
                    dateStack.Children.Add(dateLabel);
                    grid.Children.Add(dateStack);

                    var deleteStack = new StackLayout() {
                        VerticalOptions = LayoutOptions.CenterAndExpand, 
                        HorizontalOptions = LayoutOptions.CenterAndExpand
                    };
                    Grid.SetRow(deleteStack, 0);
                    Grid.SetColumn(deleteStack, 1);
                    Grid.SetRowSpan(deleteStack, 3);
                    var deleteTap = new TapGestureRecognizer();
                    deleteTap.Tapped += root.DeleteAttachment_Tapped;
                    deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                    deleteStack.GestureRecognizers.Add(deleteTap);

                    var deleteIcon = new Label() {
                        HeightRequest = 28, 
                        Margin = new Thickness(0, 5, 0, 0), 
                        HorizontalOptions = LayoutOptions.Center, 
                        VerticalTextAlignment = TextAlignment.Center, 
                        TextColor = Color.Black, 
                        Style = FindStyle("menuIcon")
                    };
                    deleteIcon.SetBinding(Label.TextProperty, new Binding("DeleteIconFont", source: root.FindByName("vm")));
                    deleteStack.Children.Add(deleteIcon);

                    var deleteText = new Label() {
                        Margin = new Thickness(0, 3, 0, 0), 
                        Style = FindStyle("minorLabel"), 
                        HorizontalOptions = LayoutOptions.Center, 
                        VerticalTextAlignment = TextAlignment.Center
                    };
                    deleteText.Text = (string)((Xamarin.Forms.Xaml.IMarkupExtension)new TranslateExtension() {
                        Text = "Delete"
                    }).ProvideValue(null);
                    deleteStack.Children.Add(deleteText);
                    grid.Children.Add(deleteStack);

                    var separator = new BoxView() {
                        Style = FindStyle("separator")
                    };
                    Grid.SetRow(separator, 3);
                    Grid.SetColumn(separator, 0);
                    Grid.SetColumnSpan(separator, 2);
                    grid.Children.Add(separator);

                    return grid;
                }

                private Style FindStyle(string key) {
                    if (root.Resources != null && root.Resources.TryGetValue(key, out var value)) {
                        return (Style)value;
                    }
                    return (Style)Application.Current.Resources[key];
                }
            }
        }
    }
}
