/*
 * Builds the information-sharing and waiver-signature part of the form, with a layout chosen by
 * how many entries signaturesList holds. With none, it builds one waiver section. With one, it
 * shows singleWaiverSigHeader and adds an empty container. With two or more, it builds a general
 * sharing section for the waiverId field. Each built section has sharing radios that write "none"
 * or "all" into the matching InfoSharing entry and send SharingProgramOptionChanged. It also has a
 * disabled signature pad whose details are registered in signatureType_signature under the waiver
 * ID converted to an int.
 */
using System;
using System.Linq;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Student360Mobile.Enumerations;
using Xamarin.Forms;
using Student360Mobile.Models;
using Student360Mobile.CustomControls;
using System.Runtime.InteropServices;

namespace Student360Mobile.Pages {
    public partial class FRMACustomForm : ContentPage {
        void setInfoSharingAndSignature() {

            // Holds the built sections. Every case adds it to waiverDetails, and the last case
            // adds it before filling it.
            StackLayout waiverContainer = new StackLayout();
            switch (signaturesList.Count) {
                case 0:

                    // The break at the end of the loop body stops after the first waiver, so at
                    // most one waiver section is built. An empty waiverPrograms leaves the
                    // container empty.
                    foreach (LookUpData waiver in waiverPrograms) {
                        StackLayout singleWaiverContainer = new StackLayout();

                        Label waiverLabel = new Label {
                            Text = waiver.Description,
                            Style = (Style)Application.Current.Resources["viewText"]
                        };
                        singleWaiverContainer.Children.Add(waiverLabel);

                        Label labelSingleSignWaiver = new Label {
                            Text = "*Signatures are required in either this section or the Section 8, Agreement to the Terms and Conditions section, but not both.",
                            Style = (Style)Application.Current.Resources["viewTextHalfEmphasis"],
                            Margin = new Thickness(0, 10)
                        };
                        singleWaiverContainer.Children.Add(labelSingleSignWaiver);

                        StackLayout topContainerSingleWaiver = new StackLayout();
                        Label labelPgmsParticipatingSingle = new Label {
                            Text = "Does your student participate in " + waiver.Description + "?",
                            Style = (Style)Application.Current.Resources["viewText"]
                        };
                        topContainerSingleWaiver.Children.Add(labelPgmsParticipatingSingle);

                        Label labelSharePgmsInfoSingle = new Label {
                            Text = "Your school district must <u>offer</u> this program. Your school district may choose to <u>require</u> that your information be shared with " + waiver.Description + " to determine if your child is eligible to participate in " + waiver.Description + ". If you check Yes below. If you check No below, your school district may share information about you and the student to determine if the student is eligible to participate in the program.",
                            Padding = 0,
                            Margin = new Thickness(0, 5, 0, 0),
                            Style = (Style)Application.Current.Resources["viewTextHalfEmphasis"]
                        };
                        topContainerSingleWaiver.Children.Add(labelSharePgmsInfoSingle);

                        Grid radioButtonGridSingleWaiver = new Grid();

                        RadioButton rbSingleOneChild = new RadioButton {
                            Content = "No",
                            Style = (Style)Application.Current.Resources["viewRadioBtn"]
                        };

                        RadioButton rbSingleTwoChild = new RadioButton {
                            Content = "Yes, with other " + waiver.Description + " students",
                            Style = (Style)Application.Current.Resources["viewRadioBtn"]
                        };
                        RadioButton rbSingleThreeChild = new RadioButton {
                            Content = "Yes, with any organization requiring my information",
                            Style = (Style)Application.Current.Resources["viewRadioBtn"]
                        };

                        // Starting state: with no InfoSharing entry for this waiver, the third
                        // option is checked. Otherwise "none" checks the first and "all" checks
                        // the second. Any other stored value, such as "selected", leaves all three
                        // unchecked.
                        FreeReducedMealAppInfoSharing rbSingleOneChildInfoSharing = application.InfoSharing.Where(o => o.WaiverProgramID.ToString() == waiver.Id).FirstOrDefault();
                        if (rbSingleOneChildInfoSharing == null) {
                            rbSingleThreeChild.IsChecked = true;
                        }
                        else {
                            rbSingleOneChild.IsChecked = rbSingleOneChildInfoSharing.ShareWith == "none";
                            rbSingleTwoChild.IsChecked = rbSingleOneChildInfoSharing.ShareWith == "all";
                        }

                        radioButtonGridSingleWaiver.Children.Add(rbSingleOneChild, 0, 0);
                        radioButtonGridSingleWaiver.Children.Add(rbSingleTwoChild, 0, 1);
                        radioButtonGridSingleWaiver.Children.Add(rbSingleThreeChild, 0, 2);

                        topContainerSingleWaiver.Children.Add(radioButtonGridSingleWaiver);

                        // Only the first two options have handlers. Selecting the third stores
                        // nothing by itself; a message goes out only if one of the first two
                        // changes state as a result.
                        rbSingleOneChild.CheckedChanged += (sender, e) => {
                            IsDirty = true;
                            if (rbSingleOneChild.IsChecked) {
                                FreeReducedMealAppInfoSharing info = application.InfoSharing.Where(o => o.WaiverProgramID.ToString() == waiver.Id).FirstOrDefault();
                                // With no entry, nothing is stored, but the message is still sent
                                // so the sharing checkboxes re-read their radio.
                                if (info != null) {
                                    info.ShareWith = "none";
                                }
                            }
                            MessagingCenter.Send<object, object>(this, EventMessage.SharingProgramOptionChanged, null);
                        };
                        rbSingleTwoChild.CheckedChanged += (sender, e) => {
                            IsDirty = true;
                            if (rbSingleTwoChild.IsChecked) {
                                FreeReducedMealAppInfoSharing info = application.InfoSharing.Where(o => o.WaiverProgramID.ToString() == waiver.Id).FirstOrDefault();
                                if (info != null) {
                                    info.ShareWith = "all";
                                }
                            }
                            MessagingCenter.Send<object, object>(this, EventMessage.SharingProgramOptionChanged, null);
                        };

                        singleWaiverContainer.Children.Add(topContainerSingleWaiver);

                        // The pad starts disabled, and the "remove signature" checkbox below also
                        // starts disabled.
                        SignatureView singleParentGuardianSigImg = new SignatureView {
                            WidthRequest = 300,
                            HeightRequest = 120,
                            StrokeColor = Color.Black,
                            StrokeWidth = 3,
                            BackgroundColor = Color.White,
                            IsEnabled = false
                        };

                        singleWaiverContainer.Children.Add(singleParentGuardianSigImg);
                        // The second description is shown only when it has non-whitespace text.
                        if (!string.IsNullOrWhiteSpace(waiver.Description2)) {
                            Label singleWaiverDescription2 = new Label {
                                Text = waiver.Description2,
                                Style = (Style)Application.Current.Resources["viewTextHalfEmphasis"],
                                Margin = new Thickness(0, 5, 0, 0)
                            };
                            singleWaiverContainer.Children.Add(singleWaiverDescription2);
                        }

                        // The date label starts with no text; ticking the checkbox below blanks it
                        // again.
                        Label labelDateofSigSingleParentGuardianSigImg = new Label() {
                            Padding = new Thickness(0, 0, 0, 0),
                            Style = (Style)Application.Current.Resources["viewTextHalfEmphasis"],
                        };
                        singleWaiverContainer.Children.Add(labelDateofSigSingleParentGuardianSigImg);
                        singleWaiverContainer.Children.Add(DottedLine());

                        // Describes this waiver's signature for the rest of the page: type "W",
                        // the affidavit text, the application's signatory type, the date label and
                        // the pad. The signature and signatureImage fields both hold the same pad.
                        signatures signatureInfo = new signatures();
                        signatureInfo.signatureType = "W";
                        signatureInfo.affidavitText = "Signature of Parent/Guardian or Adult Student";
                        signatureInfo.signatoryType = application.SignatoryType;

                        signatureInfo.dateLabel = labelDateofSigSingleParentGuardianSigImg;
                        signatureInfo.signatureImage = singleParentGuardianSigImg;

                        signatureInfo.optionalInfo = "Optional - Select to remove signature";
                        CheckBox singleOptionSigImg = new CheckBox {
                            IsChecked = false,
                            VerticalOptions = LayoutOptions.Start,
                            IsEnabled = false
                        };
                        singleWaiverContainer.Children.Add(singleOptionSigImg);

                        singleOptionSigImg.CheckedChanged += (sender, e) => {
                            IsDirty = true;
                            // Ticking marks the signature for later, disables and clears the pad,
                            // and blanks the date. Unticking re-enables the pad without restoring
                            // what was cleared.
                            if (singleOptionSigImg.IsChecked == true) {
                                signatureInfo.isLater = true;
                                singleParentGuardianSigImg.IsEnabled = false;
                                singleParentGuardianSigImg.Clear();
                                labelDateofSigSingleParentGuardianSigImg.Text = "";
                            }
                            else {
                                signatureInfo.isLater = false;
                                singleParentGuardianSigImg.IsEnabled = true;
                            }
                            // Sent on both tick and untick, carrying the pad as the message
                            // argument.
                            MessagingCenter.Send(this, EventMessage.SignatureMarkedLater, (SignatureView)singleParentGuardianSigImg);
                        };

                        signatureInfo.signature = singleParentGuardianSigImg;

                        // The key is waiver.Id converted to int, so Id must be numeric text;
                        // otherwise Convert.ToInt32 throws FormatException.
                        signatureType_signature.Add(Convert.ToInt32(waiver.Id), signatureInfo);
                        waiverContainer.Children.Add(singleWaiverContainer);
                        break;
                    }
                waiverDetails.Children.Add(waiverContainer);
                break;
                case 1:
                // With exactly one signature, only the header is made visible, and the container
                // added to waiverDetails stays empty.
                singleWaiverSigHeader.IsVisible = true;
                waiverDetails.Children.Add(waiverContainer);
                
                break;
                default:
                
                // The container is added before it is filled, so the Contains check further down
                // finds it and does not add it again.
                waiverDetails.Children.Add(waiverContainer);
                StackLayout sharingAndSignatureContainer = new StackLayout();
                StackLayout topContainer = new StackLayout();

                Label labelPgmsParticipating = new Label {
                    Text = "Do you student(s) Participate in WIC, Food Distribution Program on Indian Reservations (FDPIR) or other means-tested Federal programs?",
                    Style = (Style)Application.Current.Resources["viewText"],
                    Margin = new Thickness(0, 10)
                };
                topContainer.Children.Add(labelPgmsParticipating);

                Label labelSharePgmsInfo = new Label {
                    Text = "Choose whether your school district can share your application information to directly certify your child for other programs. Direct certification is a federal requirement to improve services to children. Direct certification cannot be used for WIC, FDPIR, or other means-tested federal programs. Direct certification can be used for Medicaid, SNAP or TANF.",
                    Padding = 0,
                    Margin = new Thickness(0, 5, 0, 0),
                    Style = (Style)Application.Current.Resources["viewTextHalfEmphasis"]
                };
                topContainer.Children.Add(labelSharePgmsInfo);

                Grid radioButtonGrid = new Grid();

                RadioButton rbOneChild = new RadioButton {
                    Content = "No",
                    Style = (Style)Application.Current.Resources["viewRadioBtn"]
                };

                RadioButton rbTwoChild = new RadioButton {
                    Content = "Yes, with WIC / FDPIR / other programs",
                    Style = (Style)Application.Current.Resources["viewRadioBtn"]
                };
                RadioButton rbThreeChild = new RadioButton {
                    Content = "Yes, with any organization requiring my information",
                    Style = (Style)Application.Current.Resources["viewRadioBtn"]
                };

                // Keyed by the waiverId field rather than a loop item. Without an entry, the third
                // option starts checked. When an entry exists, no option starts checked, whatever
                // ShareWith holds.
                FreeReducedMealAppInfoSharing rbOneChildInfoSharing = application.InfoSharing.Where(o => o.WaiverProgramID.ToString() == waiverId.ToString()).FirstOrDefault();
                if (rbOneChildInfoSharing == null) {
                    rbThreeChild.IsChecked = true;
                }

                radioButtonGrid.Children.Add(rbOneChild, 0, 0);
                radioButtonGrid.Children.Add(rbTwoChild, 0, 1);
                radioButtonGrid.Children.Add(rbThreeChild, 0, 2);

                topContainer.Children.Add(radioButtonGrid);

                // These handlers match the single-waiver ones: they store "none" or "all" when an
                // entry exists and always send SharingProgramOptionChanged.
                rbOneChild.CheckedChanged += (sender, e) => {
                    IsDirty = true;
                    if (rbOneChild.IsChecked) {
                        FreeReducedMealAppInfoSharing info = application.InfoSharing.Where(o => o.WaiverProgramID.ToString() == waiverId.ToString()).FirstOrDefault();
                        if (info != null) {
                            info.ShareWith = "none";
                        }
                    }
                    MessagingCenter.Send<object, object>(this, EventMessage.SharingProgramOptionChanged, null);
                };
                rbTwoChild.CheckedChanged += (sender, e) => {
                    IsDirty = true;
                    if (rbTwoChild.IsChecked) {
                        FreeReducedMealAppInfoSharing info = application.InfoSharing.Where(o => o.WaiverProgramID.ToString() == waiverId.ToString()).FirstOrDefault();
                        if (info != null) {
                            info.ShareWith = "all";
                        }
                    }
                    MessagingCenter.Send<object, object>(this, EventMessage.SharingProgramOptionChanged, null);
                };

                sharingAndSignatureContainer.Children.Add(topContainer);

                SignatureView waiverSigImg = new SignatureView {
                    WidthRequest = 300,
                    HeightRequest = 120,
                    StrokeColor = Color.Black,
                    StrokeWidth = 3,
                    BackgroundColor = Color.White,
                    IsEnabled = false
                };

                sharingAndSignatureContainer.Children.Add(waiverSigImg);

                Label labelDateofSigWaiverSigImg = new Label() {
                    Padding = new Thickness(0, 0, 0, 0),
                    Style = (Style)Application.Current.Resources["viewTextHalfEmphasis"]
                };
                sharingAndSignatureContainer.Children.Add(labelDateofSigWaiverSigImg);
                sharingAndSignatureContainer.Children.Add(DottedLine());

                signatures waiverSigInfo = new signatures();
                waiverSigInfo.signatureType = "W";
                waiverSigInfo.affidavitText = "Signature of Parent/Guardian or Adult Student";
                waiverSigInfo.signatoryType = application.SignatoryType;

                waiverSigInfo.dateLabel = labelDateofSigWaiverSigImg;
                waiverSigInfo.signatureImage = waiverSigImg;

                waiverSigInfo.optionalInfo = "Optional - Select to remove signature";
                CheckBox optionWaiverSigImg = new CheckBox {
                    IsChecked = false,
                    VerticalOptions = LayoutOptions.Start,
                    IsEnabled = false
                };
                sharingAndSignatureContainer.Children.Add(optionWaiverSigImg);

                // Works like the single-waiver checkbox: a tick marks the signature for later and
                // clears the pad, and an untick re-enables the pad.
                optionWaiverSigImg.CheckedChanged += (sender, e) => {
                    IsDirty = true;
                    if (optionWaiverSigImg.IsChecked == true) {
                        waiverSigInfo.isLater = true;
                        waiverSigImg.IsEnabled = false;
                        waiverSigImg.Clear();
                        labelDateofSigWaiverSigImg.Text = "";
                    } else {
                        waiverSigInfo.isLater = false;
                        waiverSigImg.IsEnabled = true;
                    }
                    MessagingCenter.Send(this, EventMessage.SignatureMarkedLater, (SignatureView) waiverSigImg);
                };

                waiverSigInfo.signature = waiverSigImg;

                // Registered the same way as in the single-waiver case, keyed by waiverId
                // converted to int.
                signatureType_signature.Add(Convert.ToInt32(waiverId), waiverSigInfo);
                waiverContainer.Children.Add(sharingAndSignatureContainer);
                if (!waiverDetails.Children.Contains(waiverContainer)) {
                    waiverDetails.Children.Add(waiverContainer);
                }
                // Only this case announces that the form is populated, passing waiverId as the
                // message argument.
                MessagingCenter.Send(this, EventMessage.CustomFRMAFormIsPopulated, waiverId);
                break;
            }
        }
    }
}
