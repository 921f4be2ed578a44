/*
 * Sort-direction toggle. Only one instance is active at a time, held in the static CurrentSort,
 * and each click asks EditorScreen to re-sort.
 */
using UnityEngine;
public class SortToggleCtrl : MonoBehaviour
{
    public static SortToggleCtrl CurrentSort;
    public GameObject UpSprite;
    public GameObject DownSprite;
    private int _value;
    public int Value
    {
        get { return _value; }
        set
        {
            _value = value;
            UpSprite.SetActive(value > 0);
            DownSprite.SetActive(value < 0);
        }
    }
    public void Start()
    {
        Value = 0;
    }
    public void OnClick()
    {
        // Clicking another toggle first resets the previous one to 0. The cycle is then 0→1, 1→-1
        // and -1→1, so 0 is reached again only by that reset.
        if (CurrentSort != null && CurrentSort != this)
            CurrentSort.Value = 0;
        CurrentSort = this;
        if (Value == 0)
            Value = 1;
        else if (Value == 1)
            Value = -1;
        else if (Value == -1)
            Value = 1;
        EditorScreen.Instance.Sort();
    }
}
