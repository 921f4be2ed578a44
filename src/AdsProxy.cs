/*
 * Holds a shared static earn flag, which OnActiveAds resets to false.
 */
using UnityEngine;

public class AdsProxy : MonoBehaviour
{
    private static bool earn = false;

    public void OnActiveAds()
    {
        earn = false;
    }

    public void OnEnable()
    {
    }

    public void OnDisable()
    {
    }
}
