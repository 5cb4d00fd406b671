// Tags the player in the push notification service.
public class OneSignalController
{
    public static readonly OneSignalController Intance = new OneSignalController();

    public void sendTagOneSignal(UserProfileEntity profile)
    {
        PushNotificationService.SendTag("userId", profile.userId.ToString());
        PushNotificationService.SendTag("vip", profile.vip.ToString());
    }
}
