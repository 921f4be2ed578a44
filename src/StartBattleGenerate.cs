/*
 * Click handler that clears any selected level and opens the game screen.
 */
using UnityEngine;
public class StartBattleGenerate : MonoBehaviour
{
    public void OnClick()
    {
        LevelData.Selected = null;
        UI.ShowScreen("GameScreen");
    }
}
