using System.Collections.Generic;

/// <summary>
/// Tells whether a watched value changed since the last check.
/// </summary>
public class UiFieldUpdater<T>
{
    private bool _checked;
    private T _value;

    public bool IsChange(T value)
    {
        if (_checked && EqualityComparer<T>.Default.Equals(_value, value))
            return false;
        _checked = true;
        _value = value;
        return true;
    }
}
