/*
 * Loads an animal's Spine skeleton in the background, places it in a FeedWindow origin slot and
 * switches its animations. The constructor works out the prefab and bundle names from the type and
 * hands LoadSkeleton to the resource manager as the callback. When the load completes,
 * LoadSkeleton parents and resets the instance, draws it above the window, starts Idle and raises
 * FeedLoadOver. Play, Yes and No use m_skel, so they work only after that callback has run.
 */
using System;
using UnityEngine;
using Spine.Unity;

public class Aniamal : IDisposable
{
    AnimalType m_type;

    GameObject m_gameObject;

    MeshRenderer m_render;

    SkeletonAnimation m_skel;

    /// <summary>
    /// Indexed by the AnimalType value cast to int, so the enum order must match this array: value
    /// 1 gives prefab "dog" from bundle "Dog".
    /// </summary>
    string[] animalName = new string[] { "Cat", "Dog", "Pig", "Rabbit" };

    int startPos;

    public AnimalType Type
    {
        get { return m_type; }
    }

    public Aniamal(AnimalType type, int posIdx)
    {
        m_type = type;
        startPos = posIdx;
        string prefab = animalName[(int)type].ToLower();
        string bundle = animalName[(int)type];
        Main.ResManager.LoadPrefab(prefab, bundle, LoadSkeleton);
    }

    private void LoadSkeleton(UnityEngine.Object[] objs)
    {
        // On an empty result no object is created and FeedLoadOver is not raised.
        if(objs.Length <= 0)
        {
            return;
        }

        m_gameObject = GameObject.Instantiate(objs[0] as GameObject);
        m_gameObject.name = animalName[(int)m_type];
        m_gameObject.transform.SetParent(SingletonWindow<FeedWindow>.instance.GetOrigin(startPos));
        m_gameObject.transform.localScale = Vector2.one;
        m_gameObject.transform.localEulerAngles = Vector2.zero;
        m_gameObject.transform.localPosition = Vector2.zero;
        m_render = m_gameObject.transform.Find("Skeleton").GetComponent<MeshRenderer>();
        // Two above the window's order, so the skeleton draws over the window's own content.
        m_render.sortingOrder = SingletonWindow<FeedWindow>.instance.SortingOrder + 2;
        m_skel = m_gameObject.transform.Find("Skeleton").GetComponent<SkeletonAnimation>();
        m_skel.state.SetAnimation(0, "Idle", true);
        // Every shared material gets the Spine/Skeleton shader; these materials are shared, so any
        // other renderer using them changes too.
        Shader ss = Shader.Find("Spine/Skeleton");
        Material[] mats = m_render.sharedMaterials;
        for (int i = 0; i < mats.Length; i++)
        {
            mats[i].shader = ss;
        }
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.FeedLoadOver);
    }
        

    public void Play()
    {
        m_skel.state.SetAnimation(0, "Play", true);
    }

    public void Yes()
    {
        // Yes and No set track 1, which layers over the Idle or Play loop still running on track
        // 0.
        m_skel.state.SetAnimation(1, "Win", true);
    }

    public void No()
    {
        m_skel.state.SetAnimation(1, "Lose", true);
    }

    public void Dispose()
    {
        m_render = null;
        m_skel = null;
        GameObject.Destroy(m_gameObject);
    }
}
