/*
 * Tags a character's polygon hit colliders and records which root object each collider belongs to.
 * GetParentInstanceID can then turn a hit collider's instance ID back into its owner's ID.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色管理类
/// </summary>
public class CharacterManager : Singleton<CharacterManager>
{
    // Key:collider2d的InstanceID
    // Value:角色的根overheadPanel的InstanceID
    Dictionary<int, int> m_childFindParent = new Dictionary<int, int>();


    /// <summary>
    /// 根角色标签化整个角色的碰撞器
    /// </summary>
    /// <param name="go">Go.</param>
    public GameObject TagTheCollider2d(GameObject go, string tag)
    {
        PolygonCollider2D[] collider2ds = go.transform.GetComponentsInChildren<PolygonCollider2D>();
        GameObject returnGo = null;
        for (int i = 0; i < collider2ds.Length; i++)
        {
            GameObject colliderGo = collider2ds[i].gameObject;

            // Colliders that already carry a tag keep it.
            if (colliderGo.tag == SceneManager.UNTAGTAG) colliderGo.tag = tag;
            
            // If several children are named traceTarget, the last one found is returned. If none
            // is, the result is null.
            if (colliderGo.name.CompareTo("traceTarget") == 0)
            {
                returnGo = colliderGo.gameObject;
            }
            // 建立每个injuredcollider与其package的映射
            m_childFindParent.Add(colliderGo.GetInstanceID(), go.GetInstanceID());
        }
        return returnGo;
    }

    /// <summary>
    /// Gets the parent instance identifier.
    /// </summary>
    /// <returns>The parent instance identifier.</returns>
    /// <param name="id">Identifier.</param>
    public int GetParentInstanceID(int id)
    {
        if (m_childFindParent.ContainsKey(id))
        {
            return m_childFindParent[id];
        }
        // Returns 0 for a collider that was never registered.
        return 0;
    }
}
