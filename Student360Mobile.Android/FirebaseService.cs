/*
 * Receives Firebase Cloud Messaging events for the app. A refreshed registration token is logged
 * and stored in SecureStorage under NotificationConstants.TokenKey. Each incoming message is
 * turned into a local notification: OnMessageReceived pulls a title and body from the message and
 * passes them to SendLocalNotification. That method builds a notification that opens MainActivity
 * with the body as the "message" extra.
 */
using System;
using Android.App;
using Android.Content;
using Android.Util;
using AndroidX.Core.App;
using Firebase.Messaging;
using Student360Mobile.Droid;
using Xamarin.Essentials;

[Service(Exported = false)]
[IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
[IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
public class FirebaseService : FirebaseMessagingService
{
    public override void OnNewToken(string token)
    {
        Log.Debug(NotificationConstants.DebugTag, "Got token: " + token);
        try
        {
            SecureStorage.SetAsync(NotificationConstants.TokenKey, token.ToString());
        }
        catch(Exception e)
        {
            Log.Error(NotificationConstants.DebugTag, "Can't save token " + e.Message);
        }
    }

    public override void OnMessageReceived(RemoteMessage message)
    {
        base.OnMessageReceived(message);

        string messageBody = string.Empty;
        string title = string.Empty;

        if (message != null)
        {
            var data = message.Data;
            var notification = message.GetNotification();

            // A notification payload wins over the data payload. Only messages without one read
            // the "title" and "message" keys, and a missing key leaves that value null.
            if (notification != null)
            {
                messageBody = notification.Body;
                title = notification.Title;
            }
            else if (data != null)
            {
                data.TryGetValue("title", out title);
                data.TryGetValue("message", out messageBody);
            }
        }

        // This runs even for a null message, posting a notification with an empty title and text.
        SendLocalNotification(messageBody, title);
    }

    void SendLocalNotification(string body, string title)
    {
        var intent = new Intent(this, typeof(MainActivity));
        intent.AddFlags(ActivityFlags.ClearTop);
        intent.PutExtra("message", body);
        var id = new Random().Next();
        // A random request code keeps this PendingIntent from matching an earlier one, so it
        // carries this message's extra.
        var pendingIntent = PendingIntent.GetActivity(this, id, intent, PendingIntentFlags.OneShot);
        var builder = new NotificationCompat.Builder(this, NotificationConstants.NotificationChannelID)
            .SetContentTitle("XamarinNotify Message")
            .SetSmallIcon(2131492865)
            .SetContentTitle(title)
            .SetContentText(body)
            .SetAutoCancel(true)
            .SetShowWhen(false)
            .SetContentIntent(pendingIntent);

        if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.O)
        {
            builder.SetChannelId(NotificationConstants.NotificationChannelID);
        }

        NotificationManager notificationManager = NotificationManager.FromContext(this);
        // The fixed id 0 makes each new message replace the notification already shown.
        notificationManager.Notify(0, builder.Build());

        intent?.Dispose();
        builder?.Dispose();

    }
}
