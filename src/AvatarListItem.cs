/*
 * Shows one avatar row in a list: its icon, its upper-cased name, and a second line saying
 * selected, available, or the unlock conditions with a lock shown. The static LastSelected tracks
 * the row for the user's current avatar. A click on an accessible row switches the avatar, redraws
 * the old row as unselected and this row as selected, then saves the user.
 */
using System;
using UnityEngine;

public class AvatarListItem : MonoBehaviour
{
    public static AvatarListItem LastSelected;

    public UITexture Ico;
    public UILabel Desc;
    public GameObject Selected;
    public GameObject Locked;

    public GameData.Avatar Avatar;

    public void SetAvatar(GameData.Avatar avatar)
    {
        var selected = Engine.User.Avatar == avatar;
        Avatar = avatar;
        Selected.SetActive(selected);
        Ico.mainTexture = avatar.Texture;
        if (selected) {
            LastSelected = this;
        }

        var desc = avatar.Name.ToUpper() + "\n";
        Locked.SetActive(false);
        if (selected)
        {
            desc += Localization.Get("lng_user_selected");
        }
        else if (avatar.Access)
        {
            desc += Localization.Get("lng_user_access");
        }
        else {
            desc += avatar.Conditions;
            Locked.SetActive(true);
        }
        Desc.text = desc;
    }

    public void OnClick() 
    {
        if (Avatar.Access) 
        {
            Engine.User.Avatar = Avatar;
            // LastSelected must already have been set by a SetAvatar call on the current avatar's
            // row; it is redrawn first so its selected mark and text drop before this row takes
            // them.
            LastSelected.SetAvatar(LastSelected.Avatar);
            SetAvatar(Avatar);
            Engine.User.Save();
        }
        else 
        {
            Debug.Log("Not access!");
        }
    }
}
