/*
 * Holds an integer that two buttons step by one, redrawing the label and calling OnChange on every
 * step.
 */
using UnityEngine;

/// <summary>
/// A number with + and - buttons, kept within Min..Max.
/// </summary>
public class NumberInput : MonoBehaviour
{
    public UILabel Label;
    public int Value;
    public int Min;
    public int Max = 10;

    public System.Action OnChange;

    public void OnEnable()
    {
        Label.text = Value.ToString();
    }

    public void Increase()
    {
        SetValue(Value + 1);
    }

    public void Decrease()
    {
        SetValue(Value - 1);
    }

    private void SetValue(int value)
    {
        // At Max, Increase keeps Max but still redraws and calls OnChange.
        Value = Mathf.Clamp(value, Min, Max);
        // OnEnable is reused here to redraw the label.
        OnEnable();
        if (OnChange != null)
            OnChange();
    }
}
