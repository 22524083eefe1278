/*
 * Pools effect instances per effect ID and loads their prefabs on demand. playEffect takes an idle
 * instance from mEffectList when one exists. Otherwise it queues the request in cacheRequest and
 * loads the prefab, and OnLoadEffect instantiates one copy per queued request. Effects call
 * Recycle when done, which returns them to the pool under their Id. Close destroys everything
 * and unloads the bundles at battle end.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectManager : Singleton<EffectManager>
{
    /// <summary>
    /// Idle instances per effect ID, ready for reuse.
    /// </summary>
    public Dictionary<int, List<Effect>> mEffectList = new Dictionary<int, List<Effect>>();

    /// <summary>
    /// Instances taken from the pool and not yet recycled.
    /// </summary>
    public List<Effect> usingEffectList = new List<Effect>();

    /// <summary>
    /// Placement requests waiting for an effect's prefab to load, oldest first.
    /// </summary>
    public Dictionary<int, List<effectInfo>> cacheRequest = new Dictionary<int, List<effectInfo>>();

    /// <summary>
    /// Maps prefab name to the first effect ID that loaded it.
    /// </summary>
    private Dictionary<string, int> keyMapDic = new Dictionary<string, int>();

    private int m_effectSortingOrder;

    public int EffectSortingOrder { get { return m_effectSortingOrder; } set { m_effectSortingOrder = value; } }

    private int m_lowSortingOrder;

    /// <summary>
    /// Bundle names loaded so far, unloaded in Close.
    /// </summary>
    private List<string> m_cacheAbName = new List<string>();

    public int GetEffectSoringOrder(EffectBase data)
    {
        // Effects drawn over characters use EffectSortingOrder. Others share the bullet canvas's
        // order, which is read once and cached, with 0 meaning not yet read.
        if (data.OverCharacter == 1)
        {
            return EffectSortingOrder;
        }
        else
        {
            if (m_lowSortingOrder == 0)
            {
                m_lowSortingOrder = Singleton<SceneManager>.instance.GetBulletParent(false).GetComponent<Canvas>().sortingOrder;
            }
            return m_lowSortingOrder;
        }
    }

    private Vector3 zeroVector3 = Vector3.zero;
    private Transform Parent
    {
        get
        {
            return SingletonWindow<BattleWindow>.instance.HigherCanvns;
        }
    }

    public void playEffect(int ID, Vector3 pos, bool isLocal = true)
    {
        playEffect(ID, pos, Vector3.zero, isLocal, false, 0, null);
    }

    public void playEffect(int ID, bool isLoop, float time, System.Action<Effect> func, bool isLocal = true)
    {
        playEffect(ID, Vector3.zero, Vector3.zero, isLocal, isLoop, time, func);
    }
    //传入特效ID，和位置。（战场特效的父节点新创建，为BattleWindow的higheCanvans。所以都是local位置）
    public void playEffect(int ID, Vector3 pos, Vector3 rotation, bool islocal = true, bool isLoop = false, float lastTime = 0, System.Action<Effect> func = null)
    {
        if (ID == 0)
        {
            Util.LogError("Effect ID can't be 0");
            return;
        }
        //当缓存有要播放的特效
        if (mEffectList.ContainsKey(ID) && mEffectList[ID].Count > 0)
        {
            //添加到正使用的特效列表
            usingEffectList.Add(mEffectList[ID][0]);
            //播放位置要和传进来的一样
            if (islocal)
            {
                mEffectList[ID][0].transform.localPosition = pos;
            }
            else
            {
                mEffectList[ID][0].transform.position = pos;
            }
            mEffectList[ID][0].transform.localEulerAngles = rotation;
            // Play runs before the callback, so the callback receives an effect that is already
            // playing. The instance leaves the pool only after both.
            mEffectList[ID][0].Play(isLoop, lastTime);

            if (func != null)
            {
                func(mEffectList[ID][0]);
            }
            mEffectList[ID].RemoveAt(0);
        }
        else
        {
            if (!cacheRequest.ContainsKey(ID))
            {
                cacheRequest.Add(ID, new List<effectInfo>());
            }
            cacheRequest[ID].Add(new effectInfo(pos, islocal, rotation, isLoop, lastTime, func));
            LoadEffect(ID);
        }
    }

    public class effectInfo
    {
        public Vector3 pos;
        public bool isLocal;
        public Vector3 rotation;
        public bool isLoop;
        public float lastTime;
        public System.Action<Effect> func;

        /// <summary>
        /// Arguments arrive in the order pos, isLocal, rotation, isLoop, lastTime, func, matching
        /// the call in playEffect.
        /// </summary>
        public effectInfo(Vector3 pos, bool isLocal, Vector3 rotation, bool isLoop, float lastTime, System.Action<Effect> func)
        {
            this.pos = pos;
            this.isLocal = isLocal;
            this.rotation = rotation;
            this.isLoop = isLoop;
            this.lastTime = lastTime;
            this.func = func;
        }
    }

    /// <summary>
    /// The prefab name serves as both bundle and asset name. When two IDs share a prefab, the first
    /// ID recorded keeps that name in keyMapDic.
    /// </summary>
    private void LoadEffect(int ID)
    {
        EffectBase tbl = Singleton<EffectBaseManager>.instance.Find(ID, -1, -1, -1);
        if (tbl == null)
        {
            Util.LogError("Can't find effect id:{0}", ID);
            return;
        }
        string prefabname = tbl.prefabName;
        //ab包和资源名都用这个prefabname
        string _abName = prefabname;
        if (!keyMapDic.ContainsKey(prefabname))
        {
            keyMapDic.Add(prefabname, ID);
        }

        if (!m_cacheAbName.Contains(prefabname))
        {
            m_cacheAbName.Add(prefabname);
        }
        Main.ResManager.LoadPrefab(prefabname, _abName, (objs) => OnLoadEffect(objs, ID));
    }


    /// <summary>
    /// Serves the oldest pending request of the ID the prefab was loaded for. It calls itself with
    /// the same objects while requests remain, so one load can create one instance per queued
    /// request.
    /// </summary>
    void OnLoadEffect(Object[] objs, int ID)
    {
        // An earlier load of the same ID may already have served every pending request.
        if (!cacheRequest.ContainsKey(ID) || cacheRequest[ID].Count == 0)
        {
            return;
        }
        GameObject go = Object.Instantiate(objs[0]) as GameObject;

        Effect effect = go.GetComponent<Effect>();
        // Stripping the clone suffix makes the name equal the prefab name.
        go.name = go.name.Replace("(Clone)", string.Empty);
        effect.Id = ID;
        EffectBase tbl = Singleton<EffectBaseManager>.instance.Find(effect.Id, -1, -1, -1);
        go.transform.SetParent(Parent);

        if (effect is SkeletonEffect)
        {
            (effect as SkeletonEffect).SetSortingOrder(GetEffectSoringOrder(tbl));
        }

        //特效播放的位置和传进来的pos一样
        if (cacheRequest.ContainsKey(effect.Id) && cacheRequest[effect.Id].Count > 0)
        {
            if (cacheRequest[effect.Id][0].isLocal)
            {
                go.transform.localPosition = cacheRequest[effect.Id][0].pos;
            }
            else
            {
                // A world placement is followed by zeroing local z on the parent canvas.
                go.transform.position = cacheRequest[effect.Id][0].pos;
                go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, 0);
            }
            go.transform.localEulerAngles = cacheRequest[effect.Id][0].rotation;
            usingEffectList.Add(effect);
            effect.Play(cacheRequest[effect.Id][0].isLoop, cacheRequest[effect.Id][0].lastTime);
            //特效缩放
            if (go.transform.Find("Skeleton"))
            {
                go.transform.localScale = Vector3.one;
                go.transform.Find("Skeleton").localScale = Vector3.one * tbl.scale;
            }
            else
            {
                go.transform.localScale = new Vector3(tbl.scale, tbl.scale);
            }
            if (cacheRequest[effect.Id][0].func != null)
            {
                cacheRequest[effect.Id][0].func(effect);
            }
            cacheRequest[effect.Id].RemoveAt(0);

            //如果链表里还有。说明还有请求 再加载
            if (cacheRequest[effect.Id].Count > 0)
            {
                OnLoadEffect(objs, ID);
            }
        }
    }

    /// <summary>
    /// 特效回收 并 重新放回特效链表中
    /// </summary>
    /// <param name="effect"></param>
    public void Recycle(Effect effect)
    {
        if (usingEffectList.Contains(effect))
        {
            usingEffectList.Remove(effect);
        }
        // The Id was set by OnLoadEffect to the ID the instance was loaded for.
        int id = effect.Id;
        if (!mEffectList.ContainsKey(id))
        {
            mEffectList.Add(id, new List<Effect>());
        }
        mEffectList[id].Add(effect);
    }

    /// <summary>
    /// 清理 特效链表/战斗结束时调用。缓存的特效直接删除。
    /// </summary>
    public void Close()
    {
        using (Dictionary<int, List<Effect>>.Enumerator itr = mEffectList.GetEnumerator())
        {
            while (itr.MoveNext())
            {
                // Each inner loop removes index i and steps back, so it keeps deleting the first
                // element until the list is empty.
                for (var i = 0; i < itr.Current.Value.Count; i++)
                {
                    if (itr.Current.Value[i].gameObject != null)
                    {
                        GameObject.Destroy(itr.Current.Value[i].gameObject);
                    }
                    itr.Current.Value.RemoveAt(i);
                    i--;
                }
            }
        }
        mEffectList.Clear();

        for (int i = 0; i < usingEffectList.Count; i++)
        {
            if (usingEffectList[i].gameObject != null)
            {
                GameObject.Destroy(usingEffectList[i].gameObject);
            }
            usingEffectList.RemoveAt(i);
            i--;
        }
        usingEffectList.Clear();

        cacheRequest.Clear();

        for (int i = 0; i < m_cacheAbName.Count; i ++)
        {
            Main.ResManager.UnLoadAssetBundle(m_cacheAbName[i], false);
        }
        m_cacheAbName.Clear();
    }

    /// <summary>
    /// Counts in-use instances with the given ID. HitMonster uses this count to cap hit effects at
    /// three.
    /// </summary>
    public int GetUsingEffectCount(int effectId)
    {
        int num = 0;
        for (int i = 0; i < usingEffectList.Count; i++)
        {
            if (usingEffectList[i].Id == effectId)
            {
                num++;
            }
        }
        return num;
    }
}
