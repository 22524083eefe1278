/*
 * Loads assets from the asset bundles under StreamingAssets/AssetBundles (a bundle's file is its
 * name in lower case). A bundle is opened on its first use and stays open until UnLoadAssetBundle.
 * Loads finish at once: the callback runs before the call returns, with the assets in the order
 * of the names asked for.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

public class ResManager
{
    private Dictionary<string, AssetBundle> m_bundles = new Dictionary<string, AssetBundle>();

    public void LoadPrefab(string bundle, string asset, Action<Object[]> callback = null)
    {
        Object prefab = Load<GameObject>(bundle, asset);
        if (callback != null)
        {
            callback(new Object[] { prefab });
        }
    }

    public void LoadImage(string bundle, string name, Action<Object[]> callback)
    {
        LoadImage(bundle, new string[] { name }, callback);
    }

    public void LoadImage(string bundle, string[] names, Action<Object[]> callback)
    {
        var sprites = new Object[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            sprites[i] = Load<Sprite>(bundle, names[i]);
        }
        if (callback != null)
        {
            callback(sprites);
        }
    }

    /// <summary>
    /// Closes the bundle; with unloadAll the assets loaded from it are destroyed too.
    /// </summary>
    public void UnLoadAssetBundle(string bundle, bool unloadAll = false)
    {
        AssetBundle ab;
        if (m_bundles.TryGetValue(bundle.ToLower(), out ab))
        {
            ab.Unload(unloadAll);
            m_bundles.Remove(bundle.ToLower());
        }
    }

    public T Load<T>(string bundle, string name) where T : Object
    {
        string key = bundle.ToLower();
        AssetBundle ab;
        if (!m_bundles.TryGetValue(key, out ab))
        {
            ab = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "AssetBundles", key));
            m_bundles.Add(key, ab);
        }
        return ab.LoadAsset<T>(name);
    }
}
