using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copies of one prefab under one parent, reused once released.
/// </summary>
public class ObjectsPool : MonoBehaviour
{
    #region SerializeFields

    [SerializeField]
    GameObject _prefab;
    [SerializeField]
    Transform _parent;

    #endregion

    readonly List<GameObject> _used = new();
    readonly List<GameObject> _released = new();

    #region Methods

    /// <summary>
    /// A released object, or a new copy of the prefab. It is active when init is true.
    /// </summary>
    public T GetObject<T>(bool init) where T : Component
    {
        GameObject item;
        if (_released.Count > 0)
        {
            item = _released[_released.Count - 1];
            _released.RemoveAt(_released.Count - 1);
        }
        else
        {
            item = Instantiate(_prefab, _parent);
        }
        item.SetActive(init);
        _used.Add(item);
        return item.GetComponent<T>();
    }

    public void ReleaseAll()
    {
        foreach (var item in _used)
        {
            item.SetActive(false);
        }
        _released.AddRange(_used);
        _used.Clear();
    }

    #endregion
}
