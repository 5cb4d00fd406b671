// Tags the player in the push notification service.
public class OneSignalController
{
    public static readonly OneSignalController Intance = new OneSignalController();

    public void sendTagOneSignal(UserProfileEntity profile)
    {
        OneSignal.SendTag("userId", profile.userId.ToString());
        OneSignal.SendTag("vip", profile.vip.ToString());
    }
}
