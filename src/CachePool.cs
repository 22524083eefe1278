/*
 * MonoBehaviour with a private map from string keys to lists of Unity objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 缓存池
/// </summary>
public class CachePool : MonoBehaviour
{
    private Dictionary<string, List<UnityEngine.Object>> mPool = new Dictionary<string, List<UnityEngine.Object>>();
}
