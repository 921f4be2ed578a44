// Stand-in for the Pushwoosh plugin (Pushwoosh, PushNotificationsAndroid): registers for pushes by logging it.
using UnityEngine;

public class Pushwoosh
{
    public static string APP_CODE;
    public static string GCM_PROJECT_NUMBER;

    private static PushNotificationsAndroid sInstance = new PushNotificationsAndroid();

    public static PushNotificationsAndroid Instance
    {
        get
        {
            Debug.Log("Pushwoosh: register app " + APP_CODE + " project " + GCM_PROJECT_NUMBER);
            return sInstance;
        }
    }
}

public class PushNotificationsAndroid
{
}
