using Student360Mobile.Droid;

/// <summary>
/// Push settings shared by FirebaseService and AzureHandler. The hub name, listen connection string
/// and template come from Resources/values/strings.xml, which a deployment fills in.
/// </summary>
public static class NotificationConstants
{
    public const string DebugTag = "Student360Mobile";
    // SecureStorage key of the latest FCM token.
    public const string TokenKey = "FcmToken";
    public const string NotificationChannelID = "student360mobile_notifications";
    public const string TemplateName = "Template";

    public static string NotificationHubName => Android.App.Application.Context.GetString(Resource.String.notification_hub_name);
    public static string ListenConnectionString => Android.App.Application.Context.GetString(Resource.String.listen_connection_string);
    public static string FCMTemplateBody => Android.App.Application.Context.GetString(Resource.String.fcm_template_body);
}
