/*
 * Supplies the staff side menu: the version label, the user's name, an iOS-only border color, and
 * the menu entries. GetData first loads the staff's assigned portals into
 * Globals.StaffAssignedPortal. It then builds the entries: Communication Log only with permission,
 * My Classes only for teachers, five fixed entries, and eForms only when the server list holds the
 * eForms route and eForms are activated. These are sorted by display name, and Settings and Log
 * out are appended after the sort so they stay at the bottom. ColorizePortals highlights one entry
 * and needs GetData to have set Portals first.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Student360Mobile.ViewModels
{
    public class StaffMasterDetailViewModel : INotifyPropertyChanged
    {
        private List<AssignedPortal> _portals;
        private bool isIos;
        private Color borderColor;

        /// <summary>
        /// Recomputed on every read and never announced through PropertyChanged.
        /// </summary>
        public string AppVersionName => "Version " + Utilities.GetVersionString();

        public bool IsIos
        {
            get => isIos;
            set
            {
                isIos = value;
                OnPropertyChanged(nameof(IsIos));
            }
        }

        public Color BorderColor
        {
            get => borderColor;
            set
            {
                borderColor = value;
                OnPropertyChanged(nameof(BorderColor));
            }
        }

        public List<AssignedPortal> Portals
        {
            get => _portals;
            set
            {
                _portals = value;
                OnPropertyChanged(nameof(Portals));
            }
        }

        /// <summary>
        /// Read from Globals.User on every read; a change of user is not announced.
        /// </summary>
        public string MyName => Globals.User.FirstName + " " + Globals.User.LastName;

        public StaffMasterDetailViewModel()
        {
            // IsIos must be set before BorderColor because the border color is chosen from it.
            IsIos = Device.RuntimePlatform == Device.iOS;
            BorderColor = IsIos ? IxroliaColors.IxroliaBlue : Color.Transparent;
        }


        public async Task GetData()
        {
            // The fetched list is kept in Globals.StaffAssignedPortal, which the eForms lookup
            // below searches.
            Globals.StaffAssignedPortal = await Globals.SisService.GetStaffAssignedPortals();

            var showCommunicationLogLink = Globals.ShowCommunicationLogLinkPermission();

            // Clears the bound menu while loading; the finished list is assigned once at the end,
            // so the view never sees a half-built list.
            Portals = new List<AssignedPortal>();

            var tempPortals = new List<AssignedPortal>();

            // Added only when the communication-log permission check passes.
            if (showCommunicationLogLink)
            {
                tempPortals.Add(new AssignedPortal()
                {
                    BackgroundColor = Color.Transparent,
                    LabelColor = IxroliaColors.FontColor,
                    PortalName = AppResources.CommunicationLog,
                    PortalDescription = "/commLog",
                    IconColor = IxroliaColors.IconColor,
                    MaterialIconName = "\ue0cf"
                });
            }

            // Only teachers get the My Classes entry.
            if (Globals.User.UserIsTeacher)
            {
                tempPortals.Add(new AssignedPortal()
                {
                    BackgroundColor = Color.Transparent,
                    LabelColor = IxroliaColors.FontColor,
                    PortalName = AppResources.MyClasses,
                    PortalDescription = "/myClasses",
                    IconColor = IxroliaColors.IconColor,
                    MaterialIconName = "\ue86e"
                });
            }

            // The entries from here through Announcements are added for every staff user.
            tempPortals.Add(new AssignedPortal()
            {
                BackgroundColor = Color.Transparent,
                LabelColor = IxroliaColors.FontColor,
                PortalName = AppResources.SelectSchool,
                PortalDescription = "/selectSchool",
                IconColor = IxroliaColors.IconColor,
                MaterialIconName = "\ue80c" //school
            });

            tempPortals.Add(new AssignedPortal()
            {
                BackgroundColor = Color.Transparent,
                LabelColor = IxroliaColors.FontColor,
                PortalDescription = "/selectStudent",
                PortalName = AppResources.SelectStudent,
                IconColor = IxroliaColors.IconColor,
                MaterialIconName = "\ue7fd"
            });

            tempPortals.Add(new AssignedPortal()
            {
                BackgroundColor = Color.Transparent,
                LabelColor = IxroliaColors.FontColor,
                PortalDescription = "/selectYear",
                PortalName = AppResources.SelectYear,
                IconColor = IxroliaColors.IconColor,
                MaterialIconName = "\ue8a3"
            });

            tempPortals.Add(new AssignedPortal()
            {
                BackgroundColor = Color.Transparent,
                LabelColor = IxroliaColors.FontColor,
                PortalDescription = "/externallinks",
                PortalName = "Staff Links",
                IconColor = IxroliaColors.IconColor,
                MaterialIconName = "\ue157" //link
            });

            tempPortals.Add(new AssignedPortal()
            {
                BackgroundColor = Color.Transparent,
                LabelColor = IxroliaColors.FontColor,
                PortalDescription = "/staffAnnouncements",
                PortalName = AppResources.Announcements,
                IconColor = IxroliaColors.IconColor,
                MaterialIconName = "\ue85a"
            });

            // Look for eForms
            var eFormsPortal = Globals.StaffAssignedPortal.FirstOrDefault(x =>
                x.PortalDescription.ToLower() == "/eformsstaff/:staffpage".ToLower());

            if (eFormsPortal != null && Utilities.EFormsActivated(true))
            {
                tempPortals.Add(new AssignedPortal()
                {
                    BackgroundColor = Color.Transparent,
                    LabelColor = IxroliaColors.FontColor,
                    PortalDescription = eFormsPortal.PortalDescription.ToLower(),
                    PortalName = AppResources.EForms,
                    IconColor = IxroliaColors.IconColor,
                    MaterialIconName = "\ue871"
                });
            }

            // Sorts by the localized display name, so the order depends on the app language;
            // "Staff Links" is sorted by its literal text.
            tempPortals = tempPortals.OrderBy(p => p.PortalName).ToList();

            // Added after the sort so Settings and Log out always stay last; the gray top border
            // marks them off from the sorted entries.
            tempPortals.Add(new AssignedPortal()
            {
                BackgroundColor = Color.Transparent,
                LabelColor = IxroliaColors.FontColor,
                PortalDescription = "/mobilePreferences",
                PortalName = AppResources.Settings,
                IconColor = IxroliaColors.IconColor,
                MaterialIconName = "\ue8b8",
                TopBorderColor = Color.Gray
            });

            tempPortals.Add(new AssignedPortal()
            {
                BackgroundColor = Color.Transparent,
                LabelColor = IxroliaColors.FontColor,
                PortalDescription = "/mobileLogout",
                PortalName = AppResources.LogOut,
                IconColor = IxroliaColors.IconColor,
                MaterialIconName = "\ue879"
            });

            Portals = tempPortals;
        }

        /// <summary>
        /// The route comparison is exact and case-sensitive. The matching entry gets the selected
        /// background and blue label and icon, and every other entry is reset to the defaults. Only
        /// item properties change, so no change is raised for Portals itself. With no match, every
        /// entry is reset.
        /// </summary>
        public void ColorizePortals(string portalDescription)
        {
            foreach (var item in Portals)
            {
                item.BackgroundColor = item.PortalDescription == portalDescription ? IxroliaColors.SelectedMenuBackgroundColor : Color.Transparent;
                item.LabelColor = item.PortalDescription == portalDescription ? IxroliaColors.IxroliaBlue : IxroliaColors.FontColor;
                item.IconColor = item.PortalDescription == portalDescription ? IxroliaColors.IxroliaBlue : IxroliaColors.IconColor;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
