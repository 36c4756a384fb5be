using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Hardware.Biometrics;
using Android.OS;
using AndroidX.Core.Hardware.Fingerprint;
using Plugin.CurrentActivity;
using Student360Mobile.Interfaces;

namespace Student360Mobile.Droid
{
    /// <summary>
    /// Implementation for Feature
    /// </summary>
    public class BiometricHelperAndroid: IBiometricPopupInterface  {

        /// <summary>
        /// Resolved on every access, so it always refers to whichever activity is current at that
        /// moment.
        /// </summary>
        private static Context CurrentContext => CrossCurrentActivity.Current.Activity;
        private BiometricPrompt biometricPrompt;
        private bool isAuthenticate;
        private BiometricAuthenticationCallback callback;
        
        /// <summary>
        /// Checks if the device has proper hardware and features for finger print
        /// </summary>
        /// <returns>if it is available or not</returns>
        public bool BiometricAvailable()
        {
            // BiometricPrompt needs API 28 (P). Below that, or without fingerprint hardware,
            // biometrics are reported as unavailable.
            if (Build.VERSION.SdkInt < BuildVersionCodes.P || IsSupported == false)
            {
                return false;
            }
            // If the enrolment check throws, the method still falls through and reports true.
            try
            {
                var fingerprintManager = FingerprintManagerCompat.From(CurrentContext);
                if (!fingerprintManager.HasEnrolledFingerprints)
                {
                    return false;
                }
            }
            catch (Exception)
            {

            }

            return true;
        }

        /// <summary>
        /// Authentication of user for this app.
        /// </summary>
        /// <param name="Title">Tile to be set for login</param>
        /// <param name="SubTitle">subtitle if any while login</param>
        /// <param name="Description">description if any while login</param>
        /// <param name="CancelText">Cancel button test to be displayed</param>
        /// <returns>Task boolean successful login or not</returns>
        public async Task<bool> Authenticate(String Title = "", String SubTitle = "", String Description = "", string CancelText = "Cancel")
        {
            //check android version
            if (Build.VERSION.SdkInt < BuildVersionCodes.P)
            {
                // Throws instead of returning false, so callers should check BiometricAvailable
                // before calling this.
                throw new NotSupportedException("Biometric authentication not supported below Android 9 Pie.");
            }

            //if passed title is nul then setting it to service title
            if (string.IsNullOrEmpty(Title))
            {
                Title = "Biometric Authentication";
            }

            if (IsSupported == true)
            {
                // Reset before every prompt; the callback delegates set it afterwards.
                isAuthenticate = false;
                //Creation of dialog screen where UI and dialog events are handled.
                var builder = new BiometricPrompt.Builder(CurrentContext)
                    .SetDescription(Description)
                    .SetTitle(Title)
                    .SetSubtitle(SubTitle)
                    .SetNegativeButton(CancelText, CurrentContext.MainExecutor, new DialogInterfaceOnClickListener
                    {
                        Clicked = (() =>
                        {
                            //this is cancel
                            callback.SetResultSafe(null);
                        })
                    });
                
                biometricPrompt = builder.Build();
                var cancellationSignal = new CancellationSignal();
                var authCallback = GetAuthenticationCallback();
                //Authentication here
                biometricPrompt.Authenticate(cancellationSignal, CurrentContext.MainExecutor, authCallback);

                // Resumes on success, cancel or error. Failed attempts and help messages leave the task
                // pending. ConfigureAwait(true) continues on the captured context.
                await callback.GetTask().ConfigureAwait(true);

                // Reached after success, cancel or error; only the success callback sets it.
                return isAuthenticate;
            }

            // Returned when the device has no fingerprint hardware.
            return false;
        }

        /// <summary>
        /// Callback for login, events such as success, samples are handled here
        /// </summary>
        /// <returns>Authentication callback class which extends from the biometric prompt auth callback</returns>
        public BiometricPrompt.AuthenticationCallback GetAuthenticationCallback()
        {
            {
                // Overwrites the callback field on each call, so Authenticate awaits a fresh
                // TaskCompletionSource for every attempt.
                callback = new BiometricAuthenticationCallback()
                {
                    Success = (result =>
                    {
                        isAuthenticate = true;
                    }),
                    Failed = (() =>
                    {
                        isAuthenticate = false;
                    }),
                    Help = ((code, help) =>
                    {
                        isAuthenticate = false;
                    })
                };
                return callback;
            }
        }


        /// <summary>
        /// Checks if the device has the fingerprint feature
        /// </summary>
        private bool IsSupported
        {
            // Checks only for the hardware feature, not for enrolled fingerprints.
            get
            {
                PackageManager packageManager = CurrentContext.PackageManager;
                if (packageManager.HasSystemFeature(PackageManager.FeatureFingerprint))
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Set or stop authenticated.
        /// </summary>
        public bool IsAuthenticated
        {
            // Success sets this to true; a failed attempt or a help message resets it to false.
            set
            {
                isAuthenticate = value;
            }
            get
            {
                return isAuthenticate;
            }
        }
    }
}
