// Stand-in for the Android share plugin (ShareIntent): logs what would be shared.
using UnityEngine;

public static class ShareIntent
{
    public static void ShareResult(string text)
    {
        Debug.Log("Share: " + text);
    }
}
