/*
 * Draws a level's number, star and lock on the stage screen and, when the level is open, starts it
 * in the game screen on click.
 */
using UnityEngine;

/// <summary>
/// A level's button on the stage screen.
/// </summary>
public class LevelBox : MonoBehaviour
{
    public UILabel Number;
    public GameObject Star;
    public GameObject Lock;
    public Animation StarAnimation;

    public bool IsOpen;
    public bool IsStar;
    public GameData.Level Level;

    public void Show()
    {
        // Level, IsOpen and IsStar must be set before Show runs.
        Number.text = Level.Id.ToString();
        Star.SetActive(IsStar);
        Lock.SetActive(!IsOpen);
    }

    public void DragStar(float delay)
    {
        AnimationStarter.Play(StarAnimation, "DragStar", AnimationOrTween.Direction.Forward, delay);
    }

    public void OnClick()
    {
        if (!IsOpen)
            return;
        Battle.Type = GameType.Level;
        Battle.Level = Level;
        // Clearing Selected makes this a normal play, not a play of an editor level.
        LevelData.Selected = null;
        GoogleAnalyticsV4.instance.LogEvent("Level", "Start", "Level " + Level.GlobalId, 1);
        UI.ShowScreen("GameScreen");
    }
}
