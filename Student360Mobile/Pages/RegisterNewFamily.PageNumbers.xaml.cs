/*
 * Gives the RegisterNewFamily page private integer constants that number its screens, from
 * language selection through code verification.
 */
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public partial class RegisterNewFamily : ContentPage
    {
        private static class pageNo
        {
            public const int SelectLanguagePage = 1;
            public const int RegisterMessagePage = 2;
            public const int RegistrationEmailPage = 3;
            public const int RegistrationCodeVerify = 4;
            /// <summary>
            /// These two values stand apart from the sequential 1 to 4 screen numbers.
            /// </summary>
            public const int ProceedNext = 10;
            public const int AlreadyHaveCodePage = 21;
        }
    }
}
