/*
 * Renders a list of course and teacher profiles as nested cards, and lets the user enlarge profile
 * images or open attachments. The constructor wraps the list in a view model. LayoutProfile then
 * adds one card per NestedProfile entry, and CreateProfileView recurses into each profile's
 * Children so sub-profiles sit inside their parent's card. Images and attachment links carry their
 * record's id in ClassId, and the tap handlers turn that string back into a record by searching
 * viewModel.Profile. Attachment file data is fetched through the SIS service only when its link is
 * tapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Student360Mobile.CustomControls;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Student360Mobile.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CourseAndTeacherProfilePage : ContentPage
    {
        /// <summary>
        /// Set once in the constructor and read later by both tap handlers to resolve a tapped view
        /// back to its profile or attachment.
        /// </summary>
        private CourseAndTeacherProfileViewModel viewModel;
        public CourseAndTeacherProfilePage(List<CourseAndTeacherProfile> profile)
        {
            // Must run before LayoutProfile, since profileStack, BigImage and ImageBg come from
            // the XAML and are only set up here.
            InitializeComponent();
            viewModel = new CourseAndTeacherProfileViewModel(profile);
            LayoutProfile();
        }

        private void LayoutProfile()
        {
            foreach (CourseAndTeacherProfile profStudent in viewModel.NestedProfile)
            {
                profileStack.Children.Add(CreateProfileView(profStudent));
            }
        }

        /// <summary>
        /// Returns a Frame holding a blue title bar above a body. The body gets, in order, an
        /// image/content row, the attachment grids, then one nested card per child, so a tree of
        /// profiles becomes a tree of frames.
        /// </summary>
        private View CreateProfileView(CourseAndTeacherProfile profile)
        {
            // Typed as View, hence the casts to StackLayout below. The left padding of 10 indents
            // each nesting level by a further 10 units.
            View profileStudent = new StackLayout() { Padding = new Thickness(10, 10, 0, 10) };
            StackLayout profileTitle = new StackLayout()
            {
                BackgroundColor = IxroliaColors.IxroliaBlue,
                Padding = 10
            };

            profileTitle.Children.Add(new Label()
                                        {
                                            BackgroundColor = IxroliaColors.IxroliaBlue,
                                            TextColor = Xamarin.Forms.Color.White,
                                            HorizontalOptions = LayoutOptions.FillAndExpand,
                                            //Make it all caps if on Android
                                            Text = Device.RuntimePlatform == "Android" ? profile.Title.ToUpper() : profile.Title
                                        });


            StackLayout profileContentLayout = new StackLayout()
                                                {
                                                    Orientation = StackOrientation.Horizontal
                                                };

            // An empty byte array is treated the same as a missing image.
            if (profile.Image != null && profile.Image.Length > 0)
            {
                profileContentLayout.Children.Add(CreateImageView(profile));
            }

            if (!string.IsNullOrEmpty(profile.Content))
            {
                profileContentLayout.Children.Add(new LabelHtml.Forms.Plugin.Abstractions.HtmlLabel() { Text = profile.Content });
            }

            // The row is added only when it received an image or HTML content, so a profile with
            // neither leaves no empty row behind.
            if (profileContentLayout.Children?.Count > 0)
            {
                //Push the content to it's container element
                ((StackLayout)profileStudent).Children.Add(profileContentLayout);
            }

            if (profile.ProfileAttachments != null)
            {
                // Despite its name, this is false only before the first attachment, so separators
                // fall between attachments: three attachments give two gray lines.
                bool first = false;
                foreach (CourseAndTeacherProfileAttachment attachment in profile.ProfileAttachments)
                {
                    if (first) //Adding a break line
                    {
                        ((StackLayout)profileStudent).Children.Add(new BoxView()
                                                {
                                                    Color = Xamarin.Forms.Color.LightGray,
                                                    HeightRequest = 1,
                                                    HorizontalOptions = LayoutOptions.FillAndExpand
                                                });
                    }
                    ((StackLayout)profileStudent).Children.Add(AddAttachmentGrid(attachment));

                    first = true;
                }
            }

            // Each recursive call adds a complete framed card for the child inside this profile's
            // body.
            if (profile.Children?.Count > 0)
            {
                foreach (CourseAndTeacherProfile child in profile.Children)
                {
                    //Push the content to it's container element
                    ((StackLayout)profileStudent).Children.Add(CreateProfileView(child));
                }
            }

            StackLayout wrapperLayout = new StackLayout()
                                        {
                                            Padding = 0
                                        };
            wrapperLayout.Children.Add(profileTitle);
            wrapperLayout.Children.Add(profileStudent);

            return new Frame() { Padding = 0, Content = wrapperLayout };
        }

        private Image CreateImageView(CourseAndTeacherProfile profile)
        {
            // ClassId holds the profile id as a string, and the tap handler compares against it to
            // decide whose bytes to enlarge.
            Image profileImageView = new Image()
            {
                WidthRequest = 70,
                Aspect = Aspect.AspectFit,
                ClassId = profile.ProfileContentId.ToString()
            };

            // The factory builds a fresh MemoryStream over the same byte array each time the image
            // source asks for a stream.
            profileImageView.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(profile.Image));

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (s, e) =>
            {
                var tappedImage = s as Image;

                if (tappedImage != null && !string.IsNullOrEmpty(tappedImage.ClassId))
                {
                    // Searches viewModel.Profile rather than reusing the captured profile,
                    // matching ids as strings.
                    var foundProfile = viewModel.Profile.FirstOrDefault(p => p.ProfileContentId.ToString() == tappedImage.ClassId);

                    BigImage.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(foundProfile.Image));

                    // BigImage and ImageBg together form an overlay, which OnBigImageTapped hides
                    // again.
                    BigImage.IsVisible = true;
                    ImageBg.IsVisible = true;
                }
            };
            profileImageView.GestureRecognizers.Add(tapGestureRecognizer);

            return profileImageView;
        }

        /// <summary>
        /// Lays out three label/value rows (name, description, date added), with an auto-width
        /// label column and a star column that takes the remaining width.
        /// </summary>
        private Grid AddAttachmentGrid(CourseAndTeacherProfileAttachment attachment)
        {
            Grid attachmentGrid = new Grid()
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition
                        {Width = GridLength.Auto},
                    new ColumnDefinition
                        {Width = GridLength.Star}
                },
                RowDefinitions =
                {
                    new RowDefinition
                        {Height = GridLength.Auto},
                    new RowDefinition
                        {Height = GridLength.Auto},
                    new RowDefinition
                        {Height = GridLength.Auto}
                }
            };

            attachmentGrid.Children.Add(new Label() { Text = "Name", TextColor = Color.Gray }, 0, 0);
            // The file name is the tappable link, and its ClassId carries FileID so that
            // Tap_Tapped can find the attachment.
            UnderlineableLabel attachmentLbl = new UnderlineableLabel()
            {
                Text = attachment.MyFileName,
                Underlined = true,
                TextColor = Color.Blue,
                ClassId = attachment.FileID.ToString()
            };
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += Tap_Tapped;
            attachmentLbl.GestureRecognizers.Add(tapGestureRecognizer);
            attachmentGrid.Children.Add(attachmentLbl, 1, 0);

            attachmentGrid.Children.Add(new Label() { Text = AppResources.Description, TextColor = Color.Gray }, 0, 1);
            attachmentGrid.Children.Add(new Label() { Text = attachment.Description }, 1, 1);

            attachmentGrid.Children.Add(new Label() { Text = AppResources.Date + " Added", TextColor = Color.Gray }, 0, 2);
            // The order is fixed as month, day, two-digit year, while the separator comes from the
            // current culture because no format provider is passed.
            attachmentGrid.Children.Add(new Label() { Text = attachment.DateAttached.ToString("MM/dd/yy") }, 1, 2);


            return attachmentGrid;
        }

        /// <summary>
        /// This is async void because it is an event handler. The file contents are requested only
        /// now, then passed to the document viewer under a name built from the file name and
        /// extension.
        /// </summary>
        private async void Tap_Tapped(object sender, System.EventArgs e)
        {            
            Utilities.DebugTrace("Underlineable link tapped. Type of sender is " + sender.GetType()?.ToString());
            UnderlineableLabel label = sender as UnderlineableLabel;

            if (label != null)
            {

                // First finds a profile that owns an attachment with this FileID, then picks that
                // attachment from it, comparing ids as strings against ClassId.
                var attachment = viewModel.Profile.FirstOrDefault(p => p.ProfileAttachments != null && p.ProfileAttachments.Any(a => a.FileID.ToString() == label.ClassId))
                    .ProfileAttachments.FirstOrDefault(a => a.FileID.ToString() == label.ClassId);

                // The loading indicator covers only the fetch and is hidden before ShowDocument
                // runs.
                Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
                // The returned object replaces the local one and supplies the MyFile,
                // FileExtension and FileType used below.
                attachment = await Globals.SisService.GetAttachmentFile(attachment);
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();

                await Utilities.ShowDocument(attachment.MyFileName + "." + attachment.FileExtension, attachment.MyFile, attachment.FileType);
            }
        }

        /// <summary>
        /// Hides the overlay that the image tap handler shows.
        /// </summary>
        private void OnBigImageTapped(object sender, EventArgs e)
        {
            BigImage.IsVisible = false;
            ImageBg.IsVisible = false;
        }
    }
}
