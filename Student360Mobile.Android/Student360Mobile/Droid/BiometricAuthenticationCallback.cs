using System;
using System.Threading.Tasks;
using Android.Hardware.Biometrics;
using Android.Runtime;
using Java.Lang;

namespace Student360Mobile.Droid
{
    /// <summary>
    /// Bridges BiometricPrompt callbacks to a Task. Success and errors complete the task; failed
    /// attempts and help messages only invoke their delegates.
    /// </summary>
    internal class BiometricAuthenticationCallback : BiometricPrompt.AuthenticationCallback
    {
        public Action<BiometricPrompt.AuthenticationResult> Success; //invoked when user authenticated successfully
        public Action Failed; //invoked when user is temporary denied
        public Action<BiometricAcquiredStatus, ICharSequence> Help;

        private readonly TaskCompletionSource<BiometricPrompt.AuthenticationResult> _taskCompletionSource;

        public BiometricAuthenticationCallback()
        {
            _taskCompletionSource = new TaskCompletionSource<BiometricPrompt.AuthenticationResult>();
        }

        public override void OnAuthenticationSucceeded(BiometricPrompt.AuthenticationResult result)
        {
            base.OnAuthenticationSucceeded(result);
            // Success, Failed and Help must all be assigned before authentication starts, because
            // invoking a null delegate throws.
            Success.Invoke(result);
            SetResultSafe(result);
        }

        public override void OnAuthenticationFailed()
        {
            base.OnAuthenticationFailed();
            Failed.Invoke();
        }

        public override void OnAuthenticationHelp([GeneratedEnum] BiometricAcquiredStatus helpCode, ICharSequence helpString)
        {
            base.OnAuthenticationHelp(helpCode, helpString);
            Help.Invoke(helpCode, helpString);
        }

        // Cancel (back, outside tap), lockout and other errors end the prompt: complete the task so
        // the caller goes on, unauthenticated.
        public override void OnAuthenticationError([GeneratedEnum] BiometricErrorCode errorCode, ICharSequence errString)
        {
            base.OnAuthenticationError(errorCode, errString);
            SetResultSafe(null);
        }

        public Task<BiometricPrompt.AuthenticationResult> GetTask()
        {
            return _taskCompletionSource.Task;
        }

        internal void SetResultSafe(BiometricPrompt.AuthenticationResult result)
        {
            // Completes the task at most once, since calling SetResult on an already completed
            // task throws.
            if (!_taskCompletionSource.Task.IsCanceled && !_taskCompletionSource.Task.IsCompleted && !_taskCompletionSource.Task.IsFaulted)
            {
                _taskCompletionSource.SetResult(result);
            }
            
        }
    }
}
