/*
 * Lets the level editor pick a board item with a click and then retype it. OnClick raycasts from
 * the UI camera, stores the first hit that carries a BattleItem in the shared BattleItem.Selected,
 * and shows a cursor over it with a control panel nearby. Each OnSelect handler then turns that
 * selection into a coloured box, a blank box or one of five tower kinds. It calls
 * Battle.ReplaceItem when Box.Selected or Tower.Selected is null, then hides the controls.
 * Tower.TowerX and Tower.TowerY each hold one item and are cleared when their item is retyped.
 */
using UnityEngine;

public class BattleInput : MonoBehaviour 
{
    public static BattleInput Instance;

	public Battle Battle;
	public Transform EditorControls;
	public Transform EditorCursor;
		
	/// <summary>
	/// Clicks only act in editor mode. While the cursor is showing, a click just closes the
	/// controls and does not pick again.
	/// </summary>
	public void OnClick()
	{
		if (!Battle.EditorMode)
			return;
		
		if (EditorCursor.GetActive())
		{
			HideEditorContols();
			return;
		}
		
		var ray = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);
		var hits = Physics.RaycastAll(ray);
		// Selected is overwritten for every hit tried, so it ends null when some hits exist but
		// none carries a BattleItem. When nothing is hit at all, the old selection stays.
		for(var i=0;i<hits.Length;++i)
		{
			BattleItem.Selected = hits[i].collider.GetComponent<BattleItem>();
			if (BattleItem.Selected != null)
			{
				ShowControls(hits[i].collider.transform);
				break;
			}
		}
    }
    
    /// <summary>
    /// The cursor takes the box's own local position, while the panel uses that position multiplied
    /// by the battle's x scale. For scale 1.2 and a box at (100, 40), the panel goes to (120, 48 +
    /// 60 + 25 = 133), and x is then clamped to 75.
    /// </summary>
    void ShowControls(Transform box)
	{
		EditorCursor.SetActive(true);
		EditorControls.SetActive(true);
		var scale = Battle.Instance.transform.localScale.x;
        var pos = box.localPosition*scale;
		EditorCursor.localPosition = box.localPosition;
		
		// Lifts the panel above the box, then keeps it within ±75 horizontally.
		pos.y+= 50*scale + 25;
		if (pos.x>=75)
			pos.x = 75;
		if (pos.x<=-75)
			pos.x = -75;
		
		EditorControls.localPosition = pos;
	}
	
	void HideEditorContols()
	{
		EditorCursor.SetActive(false);
		EditorControls.SetActive(false);
	}
	
	/// <summary>
	/// Keeps the cursor and panel from staying visible once the component is disabled.
	/// </summary>
	void OnDisable()
	{
		HideEditorContols();
	}
	
	/// <summary>
	/// Colour index 1 here, 2 for red and 0 for orange. IsDisable is cleared so the box counts as
	/// active.
	/// </summary>
	public void OnSelectGreen()
	{
		if (BattleItem.Selected!=null)
        {
            DeselectItem(BattleItem.Selected);
			// When Box.Selected is null, Battle.ReplaceItem is called with true, and its result
			// becomes the new selection before the box is coloured.
			if (Box.Selected==null)
				BattleItem.Selected = Battle.ReplaceItem(BattleItem.Selected,true);
			Box.Selected.IsDisable =false;
			Box.Selected.SetColor(1);
			HideEditorContols();
		}
	}
	
	public void OnSelectRed()
	{
		if (BattleItem.Selected!=null)
        {
            DeselectItem(BattleItem.Selected);
            if (Box.Selected==null)
				BattleItem.Selected = Battle.ReplaceItem(BattleItem.Selected,true);
			Box.Selected.IsDisable =false;
			Box.Selected.SetColor(2);
			HideEditorContols();
		}
	}
	
	public void OnSelectOrange()
	{
		if (BattleItem.Selected!=null)
        {
            DeselectItem(BattleItem.Selected);
			if (Box.Selected==null)
				BattleItem.Selected = Battle.ReplaceItem(BattleItem.Selected,true);
			Box.Selected.IsDisable =false;
			Box.Selected.SetColor(0);
			HideEditorContols();
		}
	}

    public void OnSelectZero()
    {
        if (BattleItem.Selected != null)
        {
            DeselectItem(BattleItem.Selected);
            if (Box.Selected == null)
                BattleItem.Selected = Battle.ReplaceItem(BattleItem.Selected, true);
            // Marks the box disabled and shows the plain "level_box" sprite instead of a colour.
            Box.Selected.IsDisable = true;
            Box.Selected.Sprite.spriteName = "level_box";
            HideEditorContols();
        }
    }
		
	public void OnSelectTower()
	{
		if (BattleItem.Selected!=null)
		{
            DeselectItem(BattleItem.Selected);
            // Tower placement is only validated when the selection is currently a Box; radius 1 is
            // checked here. On failure the notification is shown and the controls stay open.
            if (BattleItem.Selected is Box && !Battle.ValidateTowerPosition(BattleItem.Selected.x, BattleItem.Selected.y, 1))
            {
                Notification.Show("Низя так!");
                return;
            }
			if (Tower.Selected==null)
				BattleItem.Selected = Battle.ReplaceItem(BattleItem.Selected,false);
			// Plain tower: radius 1, Forward on, Cross off.
			Tower.Selected.Radius = 1;
			Tower.Selected.Forward = true;			
			Tower.Selected.Cross = false;
			Tower.Selected.SetTowerImage(BattleItemType.Tower);
			HideEditorContols();
		}
	}
	public void OnSelectTowerBig()
	{
		if (BattleItem.Selected!=null)
        {
            DeselectItem(BattleItem.Selected);
            // The big tower needs the radius 2 check to pass.
            if (BattleItem.Selected is Box && !Battle.ValidateTowerPosition(BattleItem.Selected.x, BattleItem.Selected.y, 2))
            {
                Notification.Show("Низя так!");
                return;
            }
			if (Tower.Selected==null)
				BattleItem.Selected = Battle.ReplaceItem(BattleItem.Selected,false);
            
			Tower.Selected.Radius = 2;
			Tower.Selected.Forward = true;			
			Tower.Selected.Cross = false;
			Tower.Selected.SetTowerImage(BattleItemType.TowerBig);
			HideEditorContols();
		}
	}	
	public void OnSelectTowerY()
	{
		if (BattleItem.Selected!=null)
		{
            DeselectItem(BattleItem.Selected);
            if (BattleItem.Selected is Box && !Battle.ValidateTowerPosition(BattleItem.Selected.x, BattleItem.Selected.y, 1))
            {
                Notification.Show("Низя так!");
                return;
            }
			if (Tower.Selected==null)
				BattleItem.Selected = Battle.ReplaceItem(BattleItem.Selected,false);
            
			Tower.Selected.Radius = 1;
			// The Y tower is the only kind with Forward off. It is also stored in the single
			// Tower.TowerY slot.
			Tower.Selected.Forward = false;			
			Tower.Selected.Cross = false;
			Tower.TowerY = Tower.Selected;
			Tower.Selected.SetTowerImage(BattleItemType.TowerY);
			HideEditorContols();
		}
	}
	
	public void OnSelectTowerX()
	{
		if (BattleItem.Selected!=null)
		{
            DeselectItem(BattleItem.Selected);
			if (BattleItem.Selected is Box && !Battle.ValidateTowerPosition(BattleItem.Selected.x, BattleItem.Selected.y,1))
			{
				Notification.Show("Низя так!");
				return;
			}
			if (Tower.Selected==null)
				BattleItem.Selected = Battle.ReplaceItem(BattleItem.Selected,false);
            
			Tower.Selected.Radius = 1;
			Tower.Selected.Forward = true;			
			Tower.Selected.Cross = false;
			// Stored in the single Tower.TowerX slot. Its stats match the plain tower and only the
			// image differs.
			Tower.TowerX = Tower.Selected;
			Tower.Selected.SetTowerImage(BattleItemType.TowerX);
			HideEditorContols();
		}
	}
	
	public void OnSelectTowerCross()
	{
		if (BattleItem.Selected!=null)
		{
            DeselectItem(BattleItem.Selected);
            if (BattleItem.Selected is Box && !Battle.ValidateTowerPosition(BattleItem.Selected.x, BattleItem.Selected.y, 2))
            {
                Notification.Show("Низя так!");
                return;
            }
			if (Tower.Selected==null)
				BattleItem.Selected = Battle.ReplaceItem(BattleItem.Selected,false);
            
			Tower.Selected.Radius = 2;
			Tower.Selected.Forward = true;			
			// The cross tower is radius 2 with both Forward and Cross on.
			Tower.Selected.Cross = true;
			Tower.Selected.SetTowerImage(BattleItemType.TowerCross);
			HideEditorContols();
		}
	}


    /// <summary>
    /// Empties the TowerX and TowerY slots that point at the item about to be retyped, so neither
    /// keeps referring to it after the change.
    /// </summary>
    private void DeselectItem(BattleItem item)
    {
        if (Tower.TowerX == item)
            Tower.TowerX = null;
		
        if (Tower.TowerY == item)
            Tower.TowerY = null;

    }
    
    
    
    
    /// <summary>
    /// Opens the level viewer window, passing false where item clicks pass true.
    /// </summary>
    public void ShowSaveWindow()
    {
        UI.ShowWindow("EditorLevelViewer", false);
    }

}
