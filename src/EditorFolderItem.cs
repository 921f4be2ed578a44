/*
 * Folder tile that opens its folder on click and opens the folder viewer after a press held for
 * 0.75 s.
 */
using UnityEngine;

public class EditorFolderItem : MonoBehaviour
{
	public UILabel Name;

	public EditorFolder Folder;

	public UIToggle Selected;

	private float _pressTime;

	public void UpdateInfo(string newname = null)
	{
		// A given name overrides the label. Otherwise the folder's name is shown in upper case,
		// and with no folder the label is left as it is.
		if (newname != null)
        {
            Name.text = newname;
            return;
        }
		
		if (Folder != null)
        {
            Name.text = Folder.Name.ToUpper();
        }

    }
	
	public void OnClick()
    {
        EditorScreen.Instance.ShowFolder(this.Folder);
    }
	
	public void Update()
	{
		// _pressTime of 0 means not pressed. It is set back to 0 here so a long press opens the
		// viewer once.
		if (_pressTime!=0 && _pressTime+0.75f < Time.time)
		{
			_pressTime = 0;
			EditorFolderViewer.ShowViewer(this);
		}
	}
	
	public void OnPress(bool value)
	{
		if (value)
		{
			_pressTime = Time.time;
		}
		else
		{
			_pressTime = 0;
		}
	}
}
