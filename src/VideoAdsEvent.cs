/// <summary>
/// Identifies which in-game reward a video ad is shown for.
/// </summary>
public enum VideoAdsEvent
{
    Help,
    Charge,
    Fish
}
