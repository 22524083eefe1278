/*
 * Defines playable visual effects that EffectManager pools by Id. Play starts an effect, and each
 * subclass calls Recycle when it finishes. Recycle reparents the effect to the battle window's
 * higher canvas and returns it to the pool. FrameAnimator flips sprites on an Image, and
 * SkeletonEffect plays a Spine animation.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Spine.Unity;
using Spine;

public class Effect : MonoBehaviour
{
    public int Id;

    /// <summary>
    /// Invoked by SkeletonEffect just before it recycles itself.
    /// </summary>
    public System.Action OnFinish;

    public virtual void Play(bool isLoop = false, float lastTime = 0f)
    {

    }

    public virtual void Recycle()
    {
        transform.SetParent(SingletonWindow<BattleWindow>.instance.HigherCanvns);
        EffectManager.instance.Recycle(this);
    }
}

public class FrameAnimator : Effect
{
    public List<Sprite> spriteList = new List<Sprite>();

    public bool IsLoop;

    /// <summary>
    /// Seconds each sprite stays on screen. Update advances at most one sprite per frame.
    /// </summary>
    public float deltaTime;

    private bool isPlay;

    private float m_time;

    private Image image;

    private int index = 0;

    [ContextMenu("Play")]
    public override void Play(bool isLoop = false, float lastTime = 0f)
    {
        // Restarts from the first sprite at full opacity, undoing the transparent colour set when
        // the last run ended. spriteList must not be empty.
        index = 0;
        image = this.GetComponent<Image>();
        image.sprite = spriteList[index];
        image.color = Color.white;
        m_time = deltaTime;
        isPlay = true;
    }

    public void Update()
    {
        if (isPlay)
        {
            m_time -= Time.deltaTime;
            if (m_time <= 0)
            {
                index++;
                if (index < spriteList.Count)
                {
                    image.sprite = spriteList[index];
                    m_time = deltaTime;
                }
                else
                {
                    // Looping is governed by the IsLoop field. With 10 sprites and deltaTime 0.05,
                    // a pass lasts about 0.5 s. A looping animator then wraps to sprite 0;
                    // otherwise it turns transparent and recycles.
                    if (IsLoop)
                    {
                        index = 0;
                        image.sprite = spriteList[index];
                        m_time = deltaTime;
                    }
                    else
                    {
                        isPlay = false;
                        image.color = new Color(1f, 1f, 1f, 0);
                        Recycle();
                    }
                }
            }
        }
    }
}

public class SkeletonEffect : Effect
{
    private SkeletonAnimation m_skelAnim;
    private MeshRenderer m_render;
    private float m_during = -1;

    public void SetSortingOrder(int value)
    {
        // Each lookup is guarded, so an effect without a child skeleton or renderer is left
        // unchanged.
        if (transform.childCount > 0)
        {
            m_skelAnim = transform.GetChild(0).GetComponent<SkeletonAnimation>();
        }
        if (m_skelAnim != null)
        {
            m_render = m_skelAnim.GetComponent<MeshRenderer>();
        }
        if (m_render != null)
        {
            m_render.sortingOrder = value;
        }
    }

    public override void Play(bool isLoop = false, float lastTime = 0f)
    {
        m_skelAnim = transform.GetChild(0).GetComponent<SkeletonAnimation>();
        m_skelAnim.gameObject.SetActive(true);
        // Plays the animation named Play on track 1 of the first child's skeleton.
        TrackEntry trackEntry = m_skelAnim.state.SetAnimation(1, "Play", isLoop);

        // A one-shot lasts its animation length, while a looping one lasts the caller's lastTime.
        // A loop with lastTime 0 therefore recycles after 0.1 s.
        if (!isLoop)
        {
            m_during = trackEntry.AnimationEnd;
        }
        else
        {
            m_during = lastTime;
        }
        StartCoroutine(OnPlayEnd(m_during));
        base.Play();
    }

    IEnumerator OnPlayEnd(float time)
    {
        yield return new WaitForSeconds(time + 0.1f);
        if (OnFinish != null)
        {
            OnFinish();
        }

        Recycle();
    }

    public override void Recycle()
    {
        // Track 1 is cleared so the next Play starts from the beginning.
        m_skelAnim.gameObject.SetActive(false);
        m_skelAnim.AnimationState.ClearTrack(1);
        
        base.Recycle();
    }

    public void SetEffectFlash(float rate)
    {
        // Alpha never drops below 0.2. For example, rate 0.05 gives 0.2 and rate 0.7 gives 0.7.
        m_skelAnim.Skeleton.SetColor(new Color(1, 1, 1, Mathf.Max(0.2f, rate)));
    }
}
