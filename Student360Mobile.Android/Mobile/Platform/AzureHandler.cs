/*
 * Registers this device with an Azure Notification Hub for one user, on a background task. The
 * push token is read from secure storage and tagged with the user id and the district's host id.
 * Earlier registrations for the token are removed, then a plain registration and a template
 * registration are made. Errors are logged rather than passed to the caller.
 */
using System;
using Android.App;
using Android.Util;
using Mobile.Platform;
using Student360Mobile.Interfaces;
using WindowsAzure.Messaging;
using Xamarin.Essentials;

namespace Mobile.Platform
{
    public class AzureHandler : IAzureHandler
    {
        public AzureHandler()
        {
        }

        public async System.Threading.Tasks.Task SaveRegistrationToAzure(int userId)
        {
            await System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    var token = await SecureStorage.GetAsync(NotificationConstants.TokenKey).ConfigureAwait(false);

                    // For userId 42 the first tag is "userId:42". If the global district login is
                    // null, the exception is caught and logged below, and nothing is registered.
                    var tags = new[] { $"userId:{userId}", $"hostId:{ Student360Mobile.Globals.DistrictLogin.MobileHostID }" };

                    var hub = new NotificationHub(NotificationConstants.NotificationHubName, NotificationConstants.ListenConnectionString, global::Android.App.Application.Context);

                    try
                    {
                        // register for standard notifications 
                        hub.UnregisterAll(token);
                        // This runs after UnregisterAll(token), so the device keeps only the
                        // registrations made here.
                        hub.Register(token, tags);

                        // The template registration uses the same token and tags, so both
                        // registrations target the same user and host.
                        hub.RegisterTemplate(token, NotificationConstants.TemplateName, NotificationConstants.FCMTemplateBody, tags);
                    }
                    finally
                    {
                        // Disposing in finally releases the hub even when a register call throws;
                        // that exception still reaches the catches below.
                        hub.Dispose();
                    }

                    Log.Debug(NotificationConstants.DebugTag, "Saved token to Azure");
                }
                catch (NotificationHubException ex)
                {
                    Log.Error(NotificationConstants.DebugTag, $"Error with registering device: {ex.ToString()}");
                }
                catch (Exception ex)
                {
                    Log.Error(NotificationConstants.DebugTag, $"Error while registering device: {ex.ToString()}");
                }
            }).ConfigureAwait(false);
        }
    }
}
