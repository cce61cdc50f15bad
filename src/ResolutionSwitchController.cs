using System.Collections.Generic;
using UnityEngine;

public static class ResolutionSwitchController
{
    static readonly Dictionary<string, UIAtlas> _atlases = new();

    /// <summary>
    /// The atlas of the atlas prefab at path. With keep, it is kept for the next call.
    /// </summary>
    public static UIAtlas LoadAtlas(string path, bool keep)
    {
        if (_atlases.TryGetValue(path, out var atlas)) return atlas;
        atlas = (Resources.Load(path, typeof(GameObject)) as GameObject)?.GetComponent<UIAtlas>();
        if (keep && atlas != null) _atlases[path] = atlas;
        return atlas;
    }
}
