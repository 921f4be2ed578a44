using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of copies of Prefab kept as children; an inactive item is free to reuse.
/// </summary>
public class GameObjectPull : MonoBehaviour
{
    public GameObject Prefab;
    public List<GameObject> Items = new List<GameObject>();

    /// <summary>
    /// The caller activates the item.
    /// </summary>
    public GameObject Get()
    {
        foreach (var item in Items)
        {
            if (!item.activeSelf)
                return item;
        }
        var obj = Instantiate(Prefab);
        obj.transform.SetParent(transform, false);
        Items.Add(obj);
        return obj;
    }

    public void HideAll()
    {
        foreach (var item in Items)
            item.SetActive(false);
    }
}
