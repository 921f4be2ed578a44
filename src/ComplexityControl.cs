/*
 * Steps through parallel arrays of localization keys and character sprite names, showing the entry
 * at Index.
 */
using UnityEngine;

public class ComplexityControl : MonoBehaviour
{
    public UISprite Character;
    public string[] Characters;
    public string[] Names;
    public float[] ComplexityConts;
    public UILabel Label;

    public int Index;

    public void Start()
    {
        // Index resets to 0 on start. OnEnable reapplies the current Index without resetting it.
        Index = 0;
        Set();
    }

    public void OnEnable()
    {
        Set();
    }
    
    public void Next()
    {
        // Bounds come from Names, so Characters must be at least as long.
        if (Index == Names.Length - 1)
            return;
        Index++;
        Set();
    }

    public void Prev()
    {
        if (Index == 0)
            return;
        Index--;
        Set();
    }

    public void Set()
    {
        Label.text = Localization.Get(Names[Index]);
        Character.spriteName = Characters[Index];
        Character.MakePixelPerfect();
    }
}
