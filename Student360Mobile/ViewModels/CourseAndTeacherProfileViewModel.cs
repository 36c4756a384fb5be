/*
 * Turns a flat list of course and teacher profile items into a tree. NestProfile keeps the entries
 * whose ParentID is -2 as roots in NestedProfile. It appends every other entry to the Children of
 * its parent, which it finds in the same list. GroupedProfile is created empty and is not filled
 * here. Only the constructor that takes a list builds the tree; the parameterless one leaves
 * NestedProfile and GroupedProfile null.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Student360Mobile.GroupedCollections;
using Student360Mobile.Models;
using Student360Mobile.Services;

namespace Student360Mobile.ViewModels
{
    public class CourseAndTeacherProfileViewModel : INotifyPropertyChanged
    {

        private List<CourseAndTeacherProfile> _profile;
        public List<CourseAndTeacherProfile> Profile
        {
            get => _profile;
            set
            {
                _profile = value;
                OnPropertyChanged(nameof(Profile));
            }
        }

        private ObservableCollection<CourseAndTeacherProfileList> _group;
        public ObservableCollection<CourseAndTeacherProfileList> GroupedProfile
        {
            get => _group;
            set
            {
                _group = value;
                OnPropertyChanged(nameof(GroupedProfile));
            }
        }

        private List<CourseAndTeacherProfile> _nested;
        public List<CourseAndTeacherProfile> NestedProfile
        {
            get => _nested;
            set
            {
                _nested = value;
                OnPropertyChanged(nameof(NestedProfile));
            }
        }

        public CourseAndTeacherProfileViewModel()
        {
            Profile = new List<CourseAndTeacherProfile>();
        }

        public CourseAndTeacherProfileViewModel(List<CourseAndTeacherProfile> profile)
        {
            Profile = profile;
            NestedProfile = new List<CourseAndTeacherProfile>();
            GroupedProfile = new ObservableCollection<CourseAndTeacherProfileList>();
            NestProfile();
        }

        private void GroupProfile()
        {

        }

        private void NestProfile()
        {
            NestedProfile = new List<CourseAndTeacherProfile>();
            // Parents are found by searching the whole Profile list, so an item may come before
            // its parent and still be attached. Each parent's Children must already be non-null,
            // because nothing here creates it.
            foreach (var p in Profile)
            {
                if (p.ProfileAttachments == null)
                {
                    // Every item leaves this loop with a non-null ProfileAttachments list.
                    p.ProfileAttachments = new List<CourseAndTeacherProfileAttachment>();
                }
                if (p.ParentID == -2)
                {
                    NestedProfile.Add(p);
                }
                else if (p.ParentID == -1)
                {
                    // ParentID -1 attaches the item to the first root (ParentID -2) with the same
                    // TopicId; if there is no such root, the item appears nowhere in the tree.
                    var proFile = Profile.FirstOrDefault(t => t.ParentID == -2 && t.TopicId == p.TopicId);
                    if (proFile != null)
                    {
                        proFile.Children.Add(p);
                    }
                }
                else
                {
                    // Any other ParentID names the parent's ProfileContentId within the same
                    // topic. For example, ParentID 7 in topic 3 goes under the item with content
                    // id 7 and topic 3, or nowhere if none exists.
                    var proFile = Profile.FirstOrDefault(t => t.ProfileContentId == p.ParentID && t.TopicId == p.TopicId);
                    if (proFile != null)
                    {
                        proFile.Children.Add(p);
                    }
                }
            }

            Utilities.DebugTrace("Pausing...");
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
