/*
 * Base for every grid cell, holding its grid position, sprite, animation flag and editor collider.
 * It derives the BattleItemType saved into levels from the state of the Box or Tower it is.
 */
using UnityEngine;

public class BattleItem : MonoBehaviour
{
    public static BattleItem Selected;

    public BattleItemType Type
    {
        get
        {
            // Order matters for towers: one that is not forward reads as TowerY before any other
            // check, then the registered TowerX, then cross, then radius 2.
            if (this is Box)
            {
                if ((this as Box).IsDisable)
                    return BattleItemType.Disable;

                return (BattleItemType)(this as Box).ColorIndex;
            }

            if (this is Tower)
            {
                var tower = this as Tower;

                if (!tower.Forward)
                    return BattleItemType.TowerY;

                if (tower == Tower.TowerX)
                    return BattleItemType.TowerX;

                if (tower.Cross)
                    return BattleItemType.TowerCross;

                if (tower.Radius == 2)
                    return BattleItemType.TowerBig;

                return BattleItemType.Tower;
            }

            return BattleItemType.Disable;
        }
    }

    public UISprite Sprite;
    public Animation Anim;
    public bool Animated = false;
    public int x, y;

    [HideInInspector]
    public BoxCollider Collider;

    public virtual void InitEditor()
    {
        // Adds a 145 by 145 trigger collider for editing.
        Collider = gameObject.AddComponent<BoxCollider>();
        Collider.size = new Vector3(145, 145, 0.1f);
        Collider.isTrigger = true;
    }

    public virtual void DisableEditor()
    {
        Destroy(Collider);
        Collider = null;
    }
}
