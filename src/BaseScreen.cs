using UnityEngine;

/// <summary>
/// A screen under the UI object; UI opens one at a time by its GameObject name.
/// </summary>
public class BaseScreen : MonoBehaviour
{
    public string Name
    {
        get { return gameObject.name; }
    }

    /// <summary>
    /// Called once by UI before the first screen opens.
    /// </summary>
    public virtual void Init()
    {
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
}
