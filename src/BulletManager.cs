/*
 * Keeps every bullet ever created in one list and reuses finished bullets through per-key pools.
 * Get gives the caller a pooled bullet after OnInit, or starts loading a new prefab. Recycle puts
 * a bullet back into its key's pool. OnUpdate and OnLateUpdate tick only the bullets whose IsShow
 * is set. Sorting, hiding, laser shutdown and Close all walk the same list, so a bullet stays in
 * it while it is pooled.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 子弹
/// </summary>
public class BulletManager : Singleton<BulletManager>
{
    /// <summary>
    /// 子弹
    /// </summary>
    public Dictionary<int, List<Bullet>> mBulletPoor = new Dictionary<int, List<Bullet>>();
    // 所有子弹
    private List<Bullet> mAllBullet = new List<Bullet>();
    /// <summary>
    /// Sorting order for bullets drawn over characters. It stays 0 until SetBulletSortingOrder is
    /// called.
    /// </summary>
    private int m_bulletSortingOrder;
    public Dictionary<int, Bullet> m_bulletGoList = new Dictionary<int, Bullet>();

    /// <summary>
    /// Cached sorting order of the low bullet parent's Canvas. A value of 0 means it has not been
    /// read yet.
    /// </summary>
    private int m_lowSortingOrder;

    /// <summary>
    /// 获取子弹图层渲染排序
    /// </summary>
    /// <returns>The bullet sorting order.</returns>
    /// <param name="obj">Object.</param>
    public int GetBulletSortingOrder(BulletBase obj)
    {
        if (obj.OverCharacter == 1)
        {
            return this.m_bulletSortingOrder;
        }
        else
        {
            // The order is read on first use. If the Canvas order really is 0, it is read again on
            // every call.
            if (this.m_lowSortingOrder == 0)
            {
                this.m_lowSortingOrder = Singleton<SceneManager>.instance.GetBulletParent(false).GetComponent<Canvas>().sortingOrder;
            }
            return this.m_lowSortingOrder;
        }
    }

    /// <summary>
    /// Sets the bullet sorting order.
    /// </summary>
    /// <param name="value">Value.</param>
    public void SetBulletSortingOrder(int value)
    {
        m_bulletSortingOrder = value;
    }


    /// <summary>
    /// 通过实例的Id获取子弹
    /// </summary>
    /// <returns>The bullet by T ag.</returns>
    /// <param name="instanceId">Instance identifier.</param>
    public Bullet GetBulletByIntanceId(int instanceId)
    {
        if (m_bulletGoList.ContainsKey(instanceId))
        {
            return m_bulletGoList[instanceId];
        }
        return null;
    }

    /// <summary>
    /// Get the specified key and func.
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="func">Func.</param>
    public void Get(int key, System.Action<Bullet> func)
    {
        // While the scene is dying or about to die, no bullet is handed out and func is never
        // called.
        if (Singleton<SceneManager>.instance.IsDyingState || Singleton<SceneManager>.instance.IsPreDyingState)
        {
            return;
        }
        if (mBulletPoor.ContainsKey(key) && mBulletPoor[key].Count > 0)
        {
            // Takes the first pooled bullet and removes it from the pool, so the same bullet can't
            // be handed out twice. OnInit runs before the caller's setup.
            Bullet b = mBulletPoor[key][0];
            mBulletPoor[key].Remove(b);
            b.OnInit();
            func(b);                    // 设置子弹
        }
        else
        {
            // For an empty or unknown pool, a new bullet is built. func is stored on that bullet
            // instead of being called here.
            LoadBullet(key, func);
        }
    }

    /// <summary>
    /// 回收
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="bullet">Bullet.</param>
    public void Recycle(int key, Bullet bullet)
    {
        if (!mBulletPoor.ContainsKey(key))
        {
            mBulletPoor.Add(key, new List<Bullet>());
        }
        // Recycling the same bullet twice leaves only one pool entry, so Get can't give it to two
        // callers.
        if (!mBulletPoor[key].Contains(bullet))
        {
            mBulletPoor[key].Add(bullet);
        }
    }

    /// <summary>
    /// 加载子弹
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="func">Func.</param>
    public void LoadBullet(int key, System.Action<Bullet> func)
    {
        string abName = Singleton<BulletBaseManager>.instance.Find(key, -1, -1, -1).prefabName;
        string prefabName = abName;
        Bullet bullet = new Bullet();
        bullet.func = func;
        bullet.ID = key;
        bullet.bulletID = key;
        bullet.abName = abName;
        // Only Close removes entries from this list, so pooled bullets stay in it too.
        mAllBullet.Add(bullet);
        Main.ResManager.LoadPrefab(abName, prefabName, bullet.OnLoad);
    }

    /// <summary>
    /// 子弹加载完成回调
    /// </summary>
    /// <param name="instanceId">Instance identifier.</param>
    /// <param name="bullet">Bullet.</param>
    public void OnBulletLoadCallBack(int instanceId, Bullet bullet)
    {
        if (!m_bulletGoList.ContainsKey(instanceId))
        {
            m_bulletGoList.Add(instanceId, bullet);
        }
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void Close()
    {

        // Destroys each GameObject and removes entries one at a time. The i-- undoes the loop step
        // after RemoveAt(i), so no element is skipped.
        for (int i = 0; i < mAllBullet.Count; i++)
        {
            Object.Destroy(mAllBullet[i].m_gameObject);
            mAllBullet[i] = null;
            mAllBullet.RemoveAt(i);
            i--;
        }
        mAllBullet.Clear();
        mBulletPoor.Clear();
    }

    /// <summary>
    /// Raises the update event.
    /// </summary>
    public void OnUpdate()
    {
        for (int i = 0; i < mAllBullet.Count; i++)
        {
            if (mAllBullet[i].IsShow)
            {
                mAllBullet[i].OnUpdate();
            }
        }
    }

    /// <summary>
    /// Raises the late update event.
    /// </summary>
    public void OnLateUpdate()
    {
        for (int i = 0; i < mAllBullet.Count; i++)
        {
            if (mAllBullet[i].IsShow)
            {
                mAllBullet[i].OnLateUpdate();
            }
        }
    }

    /// <summary>
    /// Hides the all bullet.
    /// </summary>
    public void HideAllBullet(Character owner = null)
    {
        // With an owner, bullets on the owner's own side are kept: a Hero spares HEROTAG bullets
        // and a Monster spares MONSTERTAG bullets. With null, every bullet is hidden. Hiding only
        // deactivates the GameObject and does not recycle the bullet.
        for (int i = 0; i < mAllBullet.Count; i++)
        {
            if (owner != null)
            {
                if (owner is Hero && mAllBullet[i].ownerTag == SceneManager.HEROTAG)
                {
                    continue;
                }
                if (owner is Monster && mAllBullet[i].ownerTag == SceneManager.MONSTERTAG)
                {
                    continue;
                }
            }
            if (mAllBullet[i].m_gameObject != null)
            {
                mAllBullet[i].m_gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 怪物死亡停止激光子弹的伤害。
    /// </summary>
    public void OnCharacterDead(Character sobj)
    {
        // Only the dead character's laser bullets are closed. Its other bullets carry on.
        for (int i = 0; i < mAllBullet.Count; i++)
        {
            if (mAllBullet[i].Owner == sobj)
            {
                if (mAllBullet[i].isLaser) mAllBullet[i].Close();
            }
        }
    }
}
