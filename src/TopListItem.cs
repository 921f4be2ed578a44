/*
 * One row of a ranking list: avatar, name, score and an optional league badge.
 */
using UnityEngine;
public class TopListItem : MonoBehaviour
{
    public UITexture Avatar;
    public UILabel Name;
    public UILabel Score;
    public UISprite League;
    public void SetData(int avatar, string characterName, string score, int league = 0)
    {
        Avatar.mainTexture = Engine.GetIco(avatar);
        Name.text = characterName;
        Score.text = score;
        // A league of 0 hides the badge. Any other value shows the sprite "league_" plus the
        // number.
        if (league != 0)
        {
            League.spriteName = "league_" + league;
            League.SetActive(true);
        }
        else
        {
            League.SetActive(false);
        }
    }
}
