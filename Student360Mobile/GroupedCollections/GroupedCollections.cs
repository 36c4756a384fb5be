/*
 * Defines list types that each hold a set of model items together with the header values
 * describing that group. AnnouncementsList derives its header text and a rank from the type code
 * of the announcement that seeds it, then holds that announcement as its first item. The contact,
 * profile and document lists only store the key or title they are given.
 */
using Student360Mobile.Models;
using Student360Mobile.Resx;

using System.Collections.ObjectModel;

namespace Student360Mobile.GroupedCollections
{
    public class AnnouncementsList : ObservableCollection<Models.Announcement>
    {
        public string AnnouncementType { get; set; }
        public string AnnouncementTypeText { get; set; }
        /// <summary>
        /// Rank of the group: M gives 0, D gives 1, S gives 2, C gives 3. An unrecognized code
        /// keeps the default 0, the same rank as M.
        /// </summary>
        public int SortOrder { get; set; }

        public AnnouncementsList(Models.Announcement announcement)
        {
            this.AnnouncementType = announcement.AnnouncementType;

            // ToUpper makes the match case-insensitive, so "s" takes the school branch.
            switch (AnnouncementType.ToUpper())
            {
                case "D":
                    AnnouncementTypeText = AppResources.DistrictAnnouncement;
                    SortOrder = 1;
                    break;

                case "S":
                    // School groups use the announcement's own school name as the header instead
                    // of a resource string.
                    AnnouncementTypeText = announcement.SchoolName;
                    SortOrder = 2;
                    break;

                case "C":
                    AnnouncementTypeText = AppResources.ClassAnnouncement;
                    SortOrder = 3;
                    break;

                case "M":
                    AnnouncementTypeText = "District Message";
                    SortOrder = 0;
                    break;

                default:
                    // An unrecognized code is shown as its own header text.
                    AnnouncementTypeText = announcement.AnnouncementType;
                    break;
            }

            // The seed announcement becomes the first item; further announcements go through Add.
            Add(announcement);
        }

        /// <summary>
        /// Leaves every header property null and SortOrder at 0.
        /// </summary>
        public AnnouncementsList()
        {
        }
    }

    public class ContactList : ObservableCollection<StudentDetailsParentContact>
    {
        public string ParentType { get; set; }

        public ContactList(string parentType)
        {
            ParentType = parentType;
        }
    }

    public class CourseAndTeacherProfileList : ObservableCollection<CourseAndTeacherProfile>
    {
        public string Title { get; set; }
        public int ProfileId { get; set; }

        public CourseAndTeacherProfileList(string title, int profileId)
        {
            Title = title;
            ProfileId = profileId;
        }
    }

    public class DocumentsList : ObservableCollection<StudentDocument>
    {
        public string DocumentType { get; set; }

        public DocumentsList(string documentType)
        {
            DocumentType = documentType;
        }
    }
}
