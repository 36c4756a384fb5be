using System.Collections.Generic;
using System.ComponentModel;
using Student360Mobile.Models;
using Xamarin.Forms;

namespace Student360Mobile.ViewModels
{
    public class StudentOnboardingViewModel : INotifyPropertyChanged
    {
        List<OnboardingItem> onboardingItems;

        public List<OnboardingItem> OnboardingItems
        {
            get
            {
                return onboardingItems;
            }
            set
            {
                onboardingItems = value;
                OnPropertyChanged("OnboardingItems");
            }
        }

        int position;

        public int Position
        {
            get { return position; }
            set { position = value;
                OnPropertyChanged("Position");
            }
        }

        public StudentOnboardingViewModel()
        {
            GetItems();
        }

        private void GetItems()
        {
            OnboardingItems = new List<OnboardingItem>
            {
                new OnboardingItem { TopText="New Student Summary Card View", 
                    BottomText="The Student Summary page has cards that \nshow data at a glance. ", 
                    Image="studentonboarding1.jpg",
                    ShowLeftArrow=false, ShowRightArrow=true},
                new OnboardingItem { TopText="Tap the Menu For More", 
                    BottomText="Swipe right or tap the menu icon in the \nupper-left to see all available options.", 
                    Image="studentonboarding2.jpg",
                    ShowLeftArrow=true, ShowRightArrow=Globals.User.UserType==UserType.PARENT || Globals.User.UserType==UserType.STUDENT},
            };

            // Only PARENT and STUDENT accounts get the third slide. The second slide's
            // ShowRightArrow uses the same test, so its right arrow shows exactly when a slide
            // follows; change both together.
            if (Globals.User.UserType == UserType.PARENT || Globals.User.UserType == UserType.STUDENT)
            {
                string studentText = "To switch students, open the menu and pick \nSelect Student option at the bottom";
                string parentText = "Parents with more than one student can \nswitch between students using the Student Picker \non the menu page";
                // Adding to the list raises no change notification. That is harmless here because
                // this runs inside the constructor, before anything can subscribe. STUDENT gets
                // studentText and image 4; PARENT gets parentText and
                // image 3.
                OnboardingItems.Add(new OnboardingItem
                {
                    TopText = "Switching Students",
                    BottomText = Globals.User.UserType == UserType.STUDENT ? studentText : parentText,
                    Image = Globals.User.UserType == UserType.STUDENT ? "studentonboarding4.jpg" : "studentonboarding3.jpg",
                    ShowLeftArrow = true, ShowRightArrow = false
                });
            }
            
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, and this skips the call.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
