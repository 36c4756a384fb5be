/*
 * Drives a change-email form. Setting NewEmail or VerifyEmail recomputes a case-insensitive match
 * and each field's validity, and setting EmailMatch keeps ShowMatchError as its inverse. The save
 * command validates locally, then asks the service whether the address is taken, saves it, reloads
 * Globals.User and closes the page. Each failure path shows an alert and stops.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Student360Mobile.Resx;
using Student360Mobile.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Student360Mobile.ViewModels
{
    class ChangeEmailViewModel : INotifyPropertyChanged
    {
        string oldEmail;
        string newEmail;
        string verifyEmail;
        bool emailMatch;
        bool showMatchError;
        bool newEmailValid;
        bool verifyEmailValid;
        PageService pageService;

        public string OldEmail
        {
            get { return oldEmail;  }
            set
            {
                oldEmail = value;
                OnPropertyChanged();

            }
        }

        public string NewEmail
        {
            get { return newEmail; }
            set
            {
                newEmail = value;
                EmailMatch = NewEmail?.ToLower().CompareTo(VerifyEmail?.ToLower()) == 0;
                NewEmailValid = Utilities.IsValidEmail(value);
                OnPropertyChanged();
            }
        }

        public string VerifyEmail
        {
            get { return verifyEmail; }
            set
            {
                verifyEmail = value;
                EmailMatch = NewEmail?.ToLower().CompareTo(VerifyEmail?.ToLower()) == 0;
                VerifyEmailValid = Utilities.IsValidEmail(value);
                OnPropertyChanged();

            }
        }

        /// <summary>
        /// The setter raises its own notice first and then updates ShowMatchError, so the two stay
        /// opposite after every assignment.
        /// </summary>
        public bool EmailMatch
        {
            get { return emailMatch; }
            set
            {
                emailMatch = value;
                OnPropertyChanged();
                ShowMatchError = !value;
            }
        }

        public bool ShowMatchError
        {
            get { return showMatchError; }
            set
            {
                showMatchError = value;
                OnPropertyChanged();
            }
        }
        public bool VerifyEmailValid
        {
            get { return verifyEmailValid; }
            set
            {
                verifyEmailValid = value;
                OnPropertyChanged();
            }
        }

        public bool NewEmailValid
        {
            get { return newEmailValid; }
            set
            {
                newEmailValid = value;
                OnPropertyChanged();
            }
        }

        public ICommand SaveButtonClicked { get; set; }

        /// <summary>
        /// The setter calls give both fields "", which compare equal, and the explicit
        /// ShowMatchError and EmailMatch assignments end with the mismatch error hidden before the
        /// user types anything.
        /// </summary>
        public ChangeEmailViewModel()
        {
            OldEmail = Globals.User.Email;
            pageService = new PageService();
            NewEmail = "";
            VerifyEmail = "";
            ShowMatchError = false;
            EmailMatch = true;


            SaveButtonClicked = new Command(async () =>
            {

                await SaveEmail();
            });

        }


        private async Task SaveEmail()
        {
            // check the emails for validity and match
            string errors = "";
            // Each problem is appended on its own line with a "- " prefix, so several failures
            // appear together in one alert; an invalid new email plus a mismatch, for example,
            // gives two lines.
            if (!this.NewEmailValid)
            {
                errors += "\n- " + AppResources.NewEmailInvalid;
            }

            if (!this.VerifyEmailValid)
            {
                errors += "\n- " + AppResources.VerifyEmailInvalid;
            }

            if (this.ShowMatchError)
            {
                errors += "\n- " + AppResources.EmailNotMatch;
            }

            if (!string.IsNullOrEmpty(errors))
            {
                await this.pageService.DisplayAlert(AppResources.Error ?? "", AppResources.EmailErrors + ": " + errors, "OK");
                return;
            }

            // The loading indicator is shown only after the local checks pass, and each later
            // branch hides it before returning.
            this.pageService.ShowLoading(null, null);

            // check if this email already exists
            if (await Globals.SisService.EmailAlreadyExists(this.NewEmail))
            {
                await this.pageService.DisplayAlert(AppResources.EmailExists ?? "", AppResources.EmailExistsBody ?? "", "OK");
                this.pageService.HideLoading();
                return;
            }

            // save the email to the webservice

            if (await Globals.SisService.SaveUserEmail(this.NewEmail))
            {
                // The user is fetched again so Globals.User holds what the service returns after
                // the save; loading is hidden before the page is popped.
                Globals.User = await Globals.SisService.GetUser();
                this.pageService.HideLoading();
                await this.pageService.PopAsync();
            }
            else
            {
                await this.pageService.DisplayAlert(AppResources.Error ?? "", AppResources.ErrorSavingEmail ?? "", "OK");
                this.pageService.HideLoading();
            }


        }


        /// <summary>
        /// CallerMemberName supplies the calling property's name, so each setter notifies for
        /// itself.
        /// </summary>
        void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
     

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
