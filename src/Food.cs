/*
 * Places a food image in a FeedWindow end slot once its sprite has loaded. The constructor asks
 * the resource manager for the lower-cased food name from the window's bundle. LoadImage then
 * builds a GameObject with an Image sized to the sprite, resets its local transform and raises
 * FeedLoadOver, the same event Aniamal sends. Dispose destroys the object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Food : IDisposable
{
    FoodType m_type;

    int m_posIdx;

    GameObject m_gameObject;

    /// <summary>
    /// Indexed by FoodType cast to int: value 2 loads the image "bun".
    /// </summary>
    string[] foodName = new string[] { "Fish", "Bone", "Bun", "Carrot" };

    RectTransform m_rt;

    public FoodType Type
    {
        get { return m_type; }
    }

    public Food(FoodType type, int pos)
    {
        m_posIdx = pos;
        m_type = type;
        Main.ResManager.LoadImage(SingletonWindow<FeedWindow>.instance.bundle, foodName[(int)m_type].ToLower(), LoadImage);
    }

    private void LoadImage(UnityEngine.Object[] obj)
    {
        // If nothing loaded, no object is made and FeedLoadOver is not raised.
        if(obj.Length <= 0)
        {
            return;
        }

        Sprite sprite = obj[0] as Sprite;
        m_gameObject = new GameObject();
        m_gameObject.name = foodName[(int)m_type];
        m_rt = m_gameObject.AddComponent<RectTransform>();
        m_rt.SetParent(SingletonWindow<FeedWindow>.instance.GetEnd(m_posIdx));
        m_rt.localScale = Vector2.one;
        m_rt.localPosition = Vector2.zero;
        m_rt.localEulerAngles = Vector2.zero;
        Image img = m_gameObject.AddComponent<Image>();
        img.sprite = sprite;
        // The size follows the sprite's pixel rect, so a 120x80 rect gives a 120x80 image.
        m_rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.FeedLoadOver);
    }

    public void Dispose()
    {
        m_rt = null;
        GameObject.Destroy(m_gameObject);
    }
}
