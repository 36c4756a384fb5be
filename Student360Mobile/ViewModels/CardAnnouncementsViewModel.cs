/*
 * Builds the display state of a student summary card that lists announcements, from a list of
 * announcements and the card they belong to. The constructor splits the list into class, district
 * and school groups by exact AnnouncementType text, then derives each group's count and has-any
 * flag, the card color and two commands. Both commands do nothing while the card is disabled. One
 * opens a detail page as a modal for a single announcement; the other broadcasts a "GO" message
 * through MessagingCenter for a subscriber to act on. Any exception during setup is logged through
 * SaveErrorToDB, leaving the properties set before the failure as they are.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Student360Mobile.Models;
using Student360Mobile.Pages;
using Student360Mobile.Services;
using Xamarin.Forms;

namespace Student360Mobile.ViewModels
{
	class CardAnnouncementsViewModel : INotifyPropertyChanged
    {
		public event PropertyChangedEventHandler PropertyChanged;

		List<CardAnnouncement> announcements;
		public List<CardAnnouncement> Announcements
		{
			get => announcements;
			set
			{
				announcements = value;
				OnPropertyChanged("Announcements");
			}
		}

		int announcementsForClassCount;
		public int AnnouncementsForClassCount
		{
			get => announcementsForClassCount;
			set
			{
				announcementsForClassCount = value;
				OnPropertyChanged("AnnouncementsForClassCount");
			}
		}

		int announcementsForDistrictCount;
		public int AnnouncementsForDistrictCount
		{
			get => announcementsForDistrictCount;
			set
			{
				announcementsForDistrictCount = value;
				OnPropertyChanged("AnnouncementsForDistrictCount");
			}
		}

		int announcementsForSchoolCount;
		public int AnnouncementsForSchoolCount
		{
			get => announcementsForSchoolCount;
			set
			{
				announcementsForSchoolCount = value;
				OnPropertyChanged("AnnouncementsForSchoolCount");
			}
		}

		string schoolName;
		public string SchoolName
		{
			get => schoolName;
			set
			{
				schoolName = value;
				OnPropertyChanged("SchoolName");
			}
		}

		bool hasAnnouncements;
		public bool HasAnnouncements
		{
			get => hasAnnouncements;
			set
			{
				hasAnnouncements = value;
				OnPropertyChanged("HasAnnouncements");
			}
		}

		bool hasAnnouncementsForClass;
		public bool HasAnnouncementsForClass
		{
			get => hasAnnouncementsForClass;
			set
			{
				hasAnnouncementsForClass = value;
				OnPropertyChanged("HasAnnouncementsForClass");
			}
		}

		bool hasAnnouncementsForDistrict;
		public bool HasAnnouncementsForDistrict
		{
			get => hasAnnouncementsForDistrict;
			set
			{
				hasAnnouncementsForDistrict = value;
				OnPropertyChanged("HasAnnouncementsForDistrict");
			}
		}

		bool hasAnnouncementsForSchool;
		public bool HasAnnouncementsForSchool
		{
			get => hasAnnouncementsForSchool;
			set
			{
				hasAnnouncementsForSchool = value;
				OnPropertyChanged("HasAnnouncementsForSchool");
			}
		}

		bool isEnabled;
		public bool IsEnabled
		{
			get => isEnabled;
			set
			{
				isEnabled = value;
				OnPropertyChanged("IsEnabled");
			}
		}

		public ICommand GoToAnnouncements { get; private set; }
		public ICommand ShowAnnouncementDetail { get; private set; }

		Color color;
		public Color Color
		{
			get => color;
			set
			{
				color = value;
				OnPropertyChanged("Color");
			}
		}

		List<CardAnnouncement> announcementsForClass;
		public List<CardAnnouncement> AnnouncementsForClass
		{
			get => announcementsForClass;
			set
			{
				announcementsForClass = value;
				OnPropertyChanged("AnnouncementsForClass");
			}
		}

		List<CardAnnouncement> announcementsForDistrict;
		public List<CardAnnouncement> AnnouncementsForDistrict
		{
			get => announcementsForDistrict;
			set
			{
				announcementsForDistrict = value;
				OnPropertyChanged("AnnouncementsForDistrict");
			}
		}

		List<CardAnnouncement> announcementsForSchool;
		public List<CardAnnouncement> AnnouncementsForSchool
		{
			get => announcementsForSchool;
			set
			{
				announcementsForSchool = value;
				OnPropertyChanged("AnnouncementsForSchool");
			}
		}

		readonly PageService pageService;
		/// <summary>
		/// Source card; its Disabled flag decides IsEnabled once, during construction.
		/// </summary>
		readonly StudentSummaryCard card;

		/// <summary>
		/// Creates only the page service; the lists, counts and commands stay at their defaults, so
		/// both commands are null.
		/// </summary>
		public CardAnnouncementsViewModel()
		{
			pageService = new PageService();
		}

		public CardAnnouncementsViewModel(List<CardAnnouncement> announceParam, StudentSummaryCard cardParam)
		{
			try
			{
				pageService = new PageService();
				card = cardParam;
				// Runs before anything else reads card, so a null card throws here and the catch
				// logs it before any announcement state is built.
				IsEnabled = !card.Disabled;

				Announcements = announceParam;

				// Matching is exact and case-sensitive, so an announcement whose type is anything
				// other than "Class", "District" or "School" stays in Announcements but joins no
				// group.
				AnnouncementsForClass = Announcements.Where(a => a.AnnouncementType == "Class").ToList();
				AnnouncementsForDistrict = Announcements.Where(a => a.AnnouncementType == "District").ToList();
				AnnouncementsForSchool = Announcements.Where(a => a.AnnouncementType == "School").ToList();

				AnnouncementsForClassCount = AnnouncementsForClass.Count;
				AnnouncementsForDistrictCount = AnnouncementsForDistrict.Count;
				AnnouncementsForSchoolCount = AnnouncementsForSchool.Count;

				HasAnnouncementsForClass = AnnouncementsForClassCount > 0;
				HasAnnouncementsForDistrict = AnnouncementsForDistrictCount > 0;
				HasAnnouncementsForSchool = AnnouncementsForSchoolCount > 0;

				// Counts only the three groups: two Class, one School and one other-type
				// announcement give counts 2, 0 and 1 and a true result, while a list holding only
				// other-type announcements gives false.
				HasAnnouncements = AnnouncementsForClassCount + AnnouncementsForDistrictCount + AnnouncementsForSchoolCount > 0;

				// An enabled card uses the fixed hex color and a disabled one uses gray; the value
				// is set once and does not follow later changes to IsEnabled.
				Color = IsEnabled ? Color.FromHex("#9C27B0") : Color.Gray;

				//Go to the Announcement detail page.
				ShowAnnouncementDetail = new Command<CardAnnouncement>(async (announcement) =>
				{
					if (IsEnabled)
					{
						// Wraps the detail page in a NavigationPage so the modal has its own
						// navigation bar; the page receives the announcement's Announcement
						// member, not the CardAnnouncement itself.
						await pageService.PushModalAsync(new NavigationPage(new CardAnnouncementDetailPage(announcement.Announcement)));
					}
				});

				//Go to the Announcements list page.
				GoToAnnouncements = new Command(() =>
				{
					if (IsEnabled)
					{
						// Only subscribers registered for this view model type and the "GO"
						// message receive it; this class does no navigation itself.
						MessagingCenter.Send<CardAnnouncementsViewModel>(this, "GO");
					}
				});
			}
			catch (Exception ex)
			{
				// Only the exception message is stored, under this class name, and construction
				// ends without rethrowing.
				Globals.SisService.SaveErrorToDB("CardAnnouncementsViewModel",ex.Message);
			}
		}

		void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
