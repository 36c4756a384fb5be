/*
 * Backs a change-password screen. It holds the current password and two entries of the new one,
 * and keeps NonMatchingPasswords in step whenever either entry is set. It checks the new password
 * against district rules read from Globals.DistrictLogin, where each rule property combines a
 * district flag with the V10 switch. ValidatePassword and ValidateCurrentPassword are separate
 * checks that the page calls. ValidatePassword leaves its reason in ErrorMessage, which is a plain
 * property and raises no PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Student360Mobile.Helpers;
using Student360Mobile.Services;

namespace Student360Mobile.ViewModels
{
    public class ChangePasswordViewModel : INotifyPropertyChanged
    {
        private string _passwordText;
        private string _passwordAgainText;
        private string _currentPassword;
        private readonly PageService _pageService;
        private bool _nonMatchingPasswords;
        public bool UserIsExpired { get; set; }
        /// <summary>
        /// Holds two flags in a fixed order: index 0 is the general case-sensitivity setting and
        /// index 1 the staff one, as the constructor fills them.
        /// </summary>
        public List<bool> CaseSensitiveList { get; set; }
        public bool IsModal { get; set; }

        public bool NonMatchingPasswords
        {
            get => _nonMatchingPasswords;
            set
            {
                OnPropertyChanged(nameof(NonMatchingPasswords));
                _nonMatchingPasswords = value;
                OnPropertyChanged(nameof(NonMatchingPasswords));
            }
        }

        public string ErrorMessage { get; set; }

        /// <summary>
        /// The mixed letters rule applies only when V10 is off, while the upper, numeric and
        /// special rules below apply only when it is on; the reuse, user-name and complexity flags
        /// pass through unchanged.
        /// </summary>
        public bool PasswordRequiresMixedLettersAndNumbers => Globals.DistrictLogin.PasswordRequiresMixedLettersAndNumbers && !Globals.DistrictLogin.V10;
        public bool PreventPasswordReuse => Globals.DistrictLogin.PreventPasswordReuse;
        public bool PasswordRequiresUpper => Globals.DistrictLogin.PasswordRequiresUpper && Globals.DistrictLogin.V10;
        public bool PasswordRequiresNumeric => Globals.DistrictLogin.PasswordRequiresNumeric && Globals.DistrictLogin.V10;
        public bool PasswordRequiresSpecial => Globals.DistrictLogin.PasswordRequiresSpecial && Globals.DistrictLogin.V10;
        public bool PreventEqualPassUserName => Globals.DistrictLogin.PreventEqualPassUserName;
        public bool EnablePasswordComplexity => Globals.DistrictLogin.EnablePasswordComplexity;
        public bool IsV9 => !Globals.DistrictLogin.V10;
        public int MinimumPasswordLength => Globals.DistrictLogin.MinimumPasswordLength;

        public string CurrentPassword
        {
            get => _currentPassword;
            set
            {
                _currentPassword = value;
                OnPropertyChanged(nameof(CurrentPassword));
            }
        }

        public string PasswordEntryText
        {
            get => _passwordText;
            set
            {
                _passwordText = value;
                // Recomputed on each set of either entry, so typing a new password while the
                // repeat box is still empty sets the flag to true.
                NonMatchingPasswords = _passwordAgainText != _passwordText;
                OnPropertyChanged(nameof(PasswordEntryText));
            }
        }

        public string PasswordAgainEntryText
        {
            get => _passwordAgainText;
            set
            {
                _passwordAgainText = value;
                NonMatchingPasswords = _passwordAgainText != _passwordText;
                OnPropertyChanged(nameof(PasswordAgainEntryText));
            }
        }

        public ChangePasswordViewModel()
        {
            _pageService = new PageService();
            // The first setter compares empty with null and sets the flag true; the second makes
            // both empty and sets it back to false, so the form starts with no mismatch shown.
            PasswordAgainEntryText = string.Empty;
            PasswordEntryText = string.Empty;
            CurrentPassword = string.Empty;
            CaseSensitiveList = new List<bool> { Globals.DistrictLogin.PasswordCaseSensitive, Globals.DistrictLogin.Student360StaffPasswordCaseSensitive };
            UserIsExpired = Globals.User.ForceChangeExpiredPass;
            IsModal = true;
        }

        public bool ValidatePassword()
        {
            ErrorMessage = "";
            // Outside V10, only users whose UserType is 1 are checked; every other user passes at
            // once.
            if (!Globals.DistrictLogin.V10 && Globals.User.UserType != 1)
            {
                return true;
            }

            // Upper-casing first lets the single class [A-Z] catch letters of either case: 'abc1'
            // becomes 'ABC1' and passes, while 'abcd' fails because it has no digit.
            if (PasswordRequiresMixedLettersAndNumbers && !Regex.IsMatch(_passwordText.ToUpper(), "^(?=.*[A-Z])(?=.*[0-9])"))
            {
                ErrorMessage = "New password must contain mixed letters and numbers";
                return false;
            }

            if (PreventPasswordReuse)
            {
                // Uses plain string equality, so reuse is found only on an exact, case-sensitive
                // match; this check and the upper and numeric checks return false without setting
                // ErrorMessage.
                if (Globals.User.ExpiredPasswords.Any(oldPass => _passwordText == oldPass))
                {
                    return false;
                }
            }

            if (PasswordRequiresUpper)
            {
                if (!Regex.IsMatch(_passwordText, @"^(?=.*[A-Z])"))
                {
                    return false;
                }
            }

            if (PasswordRequiresNumeric)
            {
                if (!Regex.IsMatch(_passwordText, "^(?=.*[0-9])"))
                {
                    return false;
                }
            }

            if (PasswordRequiresSpecial)
            {
                // Any character that is neither a digit nor an ASCII letter counts as special, so
                // a space or an accented letter satisfies this rule.
                if (!Regex.IsMatch(_passwordText, @"^(?=.*[^\da-zA-Z])"))
                {
                    ErrorMessage = "New password must contain special character";
                    return false;
                }
            }

            if (MinimumPasswordLength > 0)
            {
                // A password exactly MinimumPasswordLength long passes: with a minimum of 8, seven
                // characters fail and eight pass. A minimum of zero or less skips the check.
                if (_passwordText.Length < MinimumPasswordLength)
                {
                    ErrorMessage = "New password must be greater than " + MinimumPasswordLength + " characters";
                    return false;
                }
            }

            return true;
        }

        public bool ValidateCurrentPassword()
        {

            // Null or whitespace input is replaced with an empty string, so the ToLower calls
            // below never run on null.
            if (string.IsNullOrWhiteSpace(CurrentPassword))
            {
                CurrentPassword = string.Empty;
            }

            // UserType 1 uses the staff case-sensitivity flag and everyone else uses the general
            // one; when the comparison is case-insensitive, 'Secret' matches a remembered
            // 'SECRET'.
            if (Globals.User.UserType == 1)
            {
                return Globals.DistrictLogin.Student360StaffPasswordCaseSensitive ? CurrentPassword == Settings.RememberedPassword : CurrentPassword.ToLower() == Settings.RememberedPassword.ToLower();
            }
            return Globals.DistrictLogin.PasswordCaseSensitive ? CurrentPassword == Settings.RememberedPassword : CurrentPassword.ToLower() == Settings.RememberedPassword.ToLower();

        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
