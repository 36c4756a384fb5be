/*
 * Provides the fixed pages of the staff onboarding walkthrough and the index of the current page.
 * The constructor fills OnboardingItems at once, so the list exists before any view binds to it.
 * Position is a plain notifying index that is not checked against the list length.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Student360Mobile.Models;
using Xamarin.Forms;

namespace Student360Mobile.ViewModels
{
    public class StaffOnboardingViewModel : INotifyPropertyChanged
    {
        private List<OnboardingItem> onboardingItems;
        private int position;

        public List<OnboardingItem> OnboardingItems
        {
            get => onboardingItems;
            set
            {
                onboardingItems = value;
                OnPropertyChanged(nameof(OnboardingItems));
            }
        }

        public int Position
        {
            get => position;
            set
            {
                position = value;
                OnPropertyChanged(nameof(Position));
            }
        }

        public StaffOnboardingViewModel()
        {
            // Called from the constructor so OnboardingItems is set before any view binds to it.
            GetItems();
        }

        private void GetItems()
        {
            // The arrow flags hide the left arrow on the first page and the right arrow on the
            // last.
            OnboardingItems = new List<OnboardingItem>
            {
                new OnboardingItem
                {
                    TopText = "New Menu",
                    BottomText = "Tap the menu icon in the upper-left or swipe \nright to view the menu. ",
                    Image = "staffonboarding1.jpg",
                    ShowLeftArrow = false,
                    ShowRightArrow = true
                },

                new OnboardingItem
                {
                    TopText = "New Menu",
                    BottomText = "All of the features of Student 360 Mobile \nare accessible here",
                    Image = "staffonboarding2.jpg",
                    ShowLeftArrow = true,
                    ShowRightArrow = false
                }
            };
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
