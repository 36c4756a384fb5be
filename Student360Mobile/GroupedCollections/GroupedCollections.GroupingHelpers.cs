/*
 * Turns flat server lists into collections of keyed groups for grouped list views. Each method
 * walks its input once and looks for a group with the item's key by a linear search over the
 * groups built so far. An item with a new key starts a new group that is appended, so groups keep
 * the order in which their keys first appear; announcements are then re-sorted by SortOrder.
 * Course and teacher profiles differ: they are split by position in the input, not by key.
 * PortfolioList is the group type used for portfolios.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Student360Mobile.Models;
using Student360Mobile.ViewModels;
using Student360Mobile.Resx;

namespace Student360Mobile.GroupedCollections
{
    public static class GroupCollections
    {
        public static List<AnnouncementsList> GroupAnnouncements(List<Announcement> announcements)
        {
            var sorted = new ObservableCollection<AnnouncementsList>();
            foreach (var item in announcements)
            {

                AnnouncementsList group = null;
                // Types C, D and M are grouped by their type code. Any other type joins a group
                // only when the group's AnnouncementTypeText equals the item's SchoolName, so
                // announcements of such types from the same school share one group.
                if (item.AnnouncementType == "C" ||
                    item.AnnouncementType == "D" ||
                    item.AnnouncementType == "M")
                {
                    group = (from g in sorted
                             where g.AnnouncementType == item.AnnouncementType
                             select g).FirstOrDefault();
                }
                else
                {
                    group = (from g in sorted
                             where g.AnnouncementTypeText.CompareTo(item.SchoolName) == 0
                             select g).FirstOrDefault();
                }
                // The new group is built from the item itself, which also supplies the group's
                // type and text that later items are matched against.
                if (group == null)
                {
                    group = new AnnouncementsList(item);
                    Utilities.DebugTrace("creating group " + group.AnnouncementType + " with item " + item.Title);
                    sorted.Add(group);
                }
                else
                {
                    Utilities.DebugTrace("added " + item.AnnouncementType + " to " + group.AnnouncementType);
                    group.Add(item);

                }
            }

            // OrderBy is a stable sort, so groups with equal SortOrder keep the order in which
            // they were first seen; the result is a new List.
            return sorted.OrderBy(a => a.SortOrder).ToList() as List<AnnouncementsList>;
        }

        public static ObservableCollection<ContactList> GroupStudentDetailsContacts(StudentDetails details)
        {
            var sorted = new ObservableCollection<ContactList>();

            // With no contacts the caller gets an empty collection rather than null.
            if (details.StudentParentContacts == null) return(sorted);

            foreach (var item in details.StudentParentContacts)
            {
                // For V10 logins the group label is derived. PrimaryParent "Yes" takes precedence
                // over EmergencyContact "Yes", so a contact with both is grouped under
                // PrimaryContact. Any other value, including "yes" or null, sends the contact to
                // OtherContacts, because the comparison is exact.
                if (Globals.DistrictLogin.V10)
                {
                    var parentTypeToDisplay = item.PrimaryParent == "Yes" ? AppResources.PrimaryContact : (item.EmergencyContact == "Yes" ? AppResources.EmergencyContacts : AppResources.OtherContacts);
                    ContactList group = null;
                    group = (from g in sorted
                            where g.ParentType == parentTypeToDisplay
                            select g).FirstOrDefault();
                    if (group == null)
                    {
                        group = new ContactList(parentTypeToDisplay) { item };
                        Utilities.DebugTrace("creating group " + group.ParentType + " with item " + item.Name);
                        sorted.Add(group);
                    }
                    else
                    {
                        Utilities.DebugTrace("added " + item.Name + " to " + group.ParentType);
                        group.Add(item);
                    }
                }
                else
                {
                    // Without V10, contacts are grouped by their own ParentType string, which the
                    // loop below may rename.
                    ContactList group = null;
                    group = (from g in sorted
                             where g.ParentType == item.ParentType
                             select g).FirstOrDefault();
                    if (group == null)
                    {
                        group = new ContactList(item.ParentType) { item };
                        Utilities.DebugTrace("creating group " + group.ParentType + " with item " + item.Name);
                        sorted.Add(group);
                    }
                    else
                    {
                        Utilities.DebugTrace("added " + item.Name + " to " + group.ParentType);
                        group.Add(item);
                    }
                }
            }
            // Renaming happens only after grouping, so the raw ParentType values remain the match
            // keys while groups are formed. For example, "Household" becomes "Household Parents".
            // Other names, including the V10 labels, are left unchanged unless they equal one of
            // these three.
            foreach (var item in sorted)
            {
                switch (item.ParentType)
                {
                    case "Household":
                        {
                            item.ParentType = "Household Parents";
                            break;
                        }
                    case "Nonresident":
                        {
                            item.ParentType = "Nonresident Parents";
                            break;
                        }
                    case "Emergency":
                        {
                            item.ParentType = "Emergency Contacts";
                            break;
                        }
                }
            }
            return sorted;
        }

        /// <summary>
        /// Documents are grouped by exact DocumentType equality. Because string == accepts null,
        /// documents without a type form one group of their own.
        /// </summary>
        public static ObservableCollection<DocumentsList> GroupDocuments(List<StudentDocument> documents)
        {
            var sorted = new ObservableCollection<DocumentsList>();
            foreach (var item in documents)
            {
                DocumentsList group = null;
                group = (from g in sorted
                         where g.DocumentType == item.DocumentType
                         select g).FirstOrDefault();
                if (group == null)
                {
                    group = new DocumentsList(item.DocumentType) { item };
                    Utilities.DebugTrace("creating group " + group.DocumentType + " with item " + item.FileName);
                    sorted.Add(group);
                }
                else
                {
                    Utilities.DebugTrace("added " + item.FileName + " to " + group.DocumentType);
                    group.Add(item);
                }
            }

            return sorted;
        }

        public static ObservableCollection<PortfolioList> GroupPortfolios(List<Portfolio> portfolios)
        {
            var sorted = new ObservableCollection<PortfolioList>();
            foreach (var item in portfolios)
            {
                PortfolioList group = null;
                group = (from g in sorted
                         where g.Category == item.Category
                         select g).FirstOrDefault();
                if (group == null)
                {
                    group = new PortfolioList(item.Category) { item};
                    Utilities.DebugTrace("creating group " + group.Category + " with item " + item.Description);
                    sorted.Add(group);
                }
                else
                {
                    Utilities.DebugTrace("added " + item.Description + " to " + group.Category);
                    group.Add(item);
                }
            }

            return sorted;
        }

        /// <summary>
        /// Attendance rows are grouped per student: each group's studentNumberX is matched against
        /// the row's StudentNumber.
        /// </summary>
        public static ObservableCollection<ClassroomAttendanceList> GroupClassroomAttendance(List<ClassroomAttendance> classroom)
        {
            var  studentsList = new ObservableCollection<ClassroomAttendanceList>();
            foreach (var croom in classroom)
            {
                    ClassroomAttendanceList group = null;
                    group = (from g in studentsList
                             where g.studentNumberX == croom.StudentNumber 
                             select g).FirstOrDefault();
                    if (group == null)
                    {
                        group = new ClassroomAttendanceList(croom.StudentNumber) { croom };
                        studentsList.Add(group);
                    }
                    else
                    {
                     group.Add(croom);
                    }
            }
            return studentsList;
        }
        /// <summary>
        /// Grouping here depends on input order. A profile with ParentID -2 starts a new group
        /// titled with its Title and ProfileContentId, and every other profile joins the most
        /// recent such group. For example, [-2 A, x, y, -2 B, z] gives A{x, y} and B{z}.
        /// </summary>
        public static ObservableCollection<CourseAndTeacherProfileList> GroupCourseAndTeacherProfile(List<CourseAndTeacherProfile> profiles)
        {
            var profileList = new ObservableCollection<CourseAndTeacherProfileList>();
            // This placeholder is never added to the result, so profiles that come before the
            // first ParentID -2 row are dropped.
            CourseAndTeacherProfileList tempGroup = new CourseAndTeacherProfileList("none", 0);

            foreach (var profile in profiles)
            {
                if (profile.ParentID == -2)
                {
                    tempGroup =  new CourseAndTeacherProfileList(profile.Title, profile.ProfileContentId);
                    profileList.Add(tempGroup);
                }
                else
                {
                    tempGroup.Add(profile);
                }
            }
            return profileList;
        }
    }
    /// <summary>
    /// A group of portfolios that share one Category, used as the group type by GroupPortfolios.
    /// </summary>
    public class PortfolioList : ObservableCollection<Portfolio>
    {
        public PortfolioList(string category)
        {
            Category = category;
        }
        public string Category { get; set; }
    }
}
