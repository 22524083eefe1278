/*
 * Models one Cauli or Tomato piece in PickWindow's sorting game. Each piece spawns at the top or
 * bottom, wanders sideways in chained tween segments, can be dragged into the matching area to
 * score, and ends the game if dropped in the wrong area or left alive too long. The constructor
 * instantiates and places the piece, and BeginMove starts the chain, which Move continues through
 * MoveOver. Collider hits turn the vertical direction around. CheckTime adds Time.deltaTime to the
 * piece's age, so it expects one call per frame and drives the warning flash and the burst. Pause,
 * Resume and Stop gate most callbacks through m_pausing and m_stoping, and Dispose kills the
 * tweens and destroys the object.
 */
using System;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class Vegetable : IDisposable
    {
       private VegetableType m_type;
    private GameObject m_go;
    private RectTransform m_transform;
    private GameObject m_skelGo;
    private SkeletonAnimation m_skel;
       private MeshRenderer m_render;

    private MaterialPropertyBlock m_mpb;
    private Collider2DToSobj m_coll;
    /// <summary>
    /// Vertical direction of the next segment, set by the spawn side and by Top or Bottom
    /// collisions.
    /// </summary>
    private bool m_isUpward;
       private bool m_draging;

       /// <summary>
       /// Seconds of age: the warning flash starts after 6.8 and the piece bursts after 8.
       /// </summary>
       private float WARNTIME = 6.8f;
    private float ALIVETIME = 8;

       private Tweener m_moveTweener;
       private Tweener m_warnTweener;
       /// <summary>
       /// Accumulated age in seconds, not a timestamp; it grows only while the piece is not being
       /// dragged.
       /// </summary>
       private float m_bornTime;
       private bool m_warning;
       /// <summary>
       /// Flips on every flash to choose between white and red.
       /// </summary>
       private bool m_warnnow;

       private bool m_pausing;
       private bool m_stoping;

       /// <summary>
       /// Fixed at construction, so a piece drifts the same horizontal way for its whole life.
       /// </summary>
       private bool m_goleft;

       public Vegetable()
       {
       }

       public Vegetable(VegetableType type, bool bornTop, bool goLeft = false)
       {
               m_goleft = goLeft;
               m_type = type;
               if (type == VegetableType.Cauli)
               {
                       // The piece is parented to PickWindow's root, so that window's instance
                       // must already be set up.
                       m_go = MonoBehaviour.Instantiate(SingletonWindow<PickWindow>.instance.m_cauliGo, 
                               SingletonWindow<PickWindow>.instance.m_gameObject.transform);
               }
               else
               {
                       m_go = MonoBehaviour.Instantiate(SingletonWindow<PickWindow>.instance.m_tomatoGo,
                               SingletonWindow<PickWindow>.instance.m_gameObject.transform);
               }
               m_transform = m_go.GetComponent<RectTransform>();
               m_skelGo = m_transform.Find("Skel").gameObject;
               m_skel = m_skelGo.GetComponent<SkeletonAnimation>();
               m_render = m_skelGo.GetComponent<MeshRenderer>();
               // Draws one above the window so the Spine mesh appears over it; the warning raises
               // it to +2.
               m_render.sortingOrder = SingletonWindow<PickWindow>.instance.SortingOrder + 1;
               m_transform.anchoredPosition = GenBornPos(bornTop);
               m_bornTime = 0;
               // The Drop child stays hidden until a correct drop.
               m_transform.Find("Drop").gameObject.SetActive(false);
               m_go.SetActive(true);
               m_coll = m_go.GetComponent<Collider2DToSobj>();
               m_mpb = new MaterialPropertyBlock();
               m_coll.RegisterColliderEnterFunc(OnCollider);
       }

       public GameObject Go
       {
               get { return m_go; }
       }

       /// <summary>
       /// The setter calls DragOver or BeginDrag before m_draging changes, so each of these runs
       /// with the previous drag state.
       /// </summary>
       public bool IsDrag
       {
               set
               {
                       if(false == value)
                       {
                               DragOver();
                       }
                       else
                       {
                               BeginDrag();
                       }
                       m_draging = value;
               }
       }

       /// <summary>
       /// A top spawn sits at (0, 450) and heads down; a bottom spawn sits at (0, -450) and heads
       /// up.
       /// </summary>
       Vector2 GenBornPos(bool bornTop)
       {
               Vector2 pos;
               if (bornTop)
               {
                       m_isUpward = false;
                       pos = new Vector2(0f, 450);
               }
               else
               {
                       m_isUpward = true;
                       pos = new Vector2(0, -450);
               }
               return pos;
       }

       /// <summary>
       /// Ignores hits while paused or dragged and hits with other Cauli or Tomato objects; Top
       /// sends the piece down, Bottom sends it up, and any other object just starts a new segment.
       /// </summary>
       private void OnCollider(UnityEngine.Object obj)
       {
               if(m_pausing)
               {
                       return;
               }
               if(m_draging)
               {
                       return;
               }
               if(obj.name.Contains("Cauli") || obj.name.Contains("Tomato"))
               {
                       return;
               }
               if(obj.name.Contains("Top"))
               {
                       m_isUpward = false;
               }
               else if(obj.name.Contains("Bottom"))
               {
                       m_isUpward = true;
               }
               Move();
       }

       public void BeginMove()
       {
               Move();
       }

       private void Move()
       {
               // Kills the running segment so two tweens never drive the position at once.
               if(null != m_moveTweener && m_moveTweener.IsPlaying())
               {
                       m_moveTweener.Kill();
               }

               // The horizontal target lies 150 to 400 units ahead, clamped at ±560, e.g. going
               // right from x=300 gives start 450 and end 560, and the int Random.Range picks from
               // 450 to 559.
               int start;
               int end;
               if(m_goleft)
               {
                       start = Convert.ToInt32(Mathf.Max(-560, m_transform.anchoredPosition.x - 400));
                       end = Convert.ToInt32(Mathf.Max(-560, m_transform.anchoredPosition.x - 150));
               }
               else
               {
                       start = Convert.ToInt32(Mathf.Min(560, m_transform.anchoredPosition.x + 150));
                       end = Convert.ToInt32(Mathf.Min(560, m_transform.anchoredPosition.x + 400));
               }
               int targetX = UnityEngine.Random.Range(start, end);
               // Heads to 230 going up or -330 going down, looping the matching Spine animation on
               // track 1.
               int targetY = 0;
               if (m_isUpward)
               {
                       targetY = 230;
                       m_skel.state.SetAnimation(1, "Up", true);
               }
               else
               {
                       targetY = -330;
                       m_skel.state.SetAnimation(1, "Down", true);
               }
               // Constant speed of 200 units per second, e.g. a 400 unit segment takes 2 seconds.
               var dis = (new Vector2(targetX, targetY) - m_transform.anchoredPosition).magnitude;
               var time = dis / 200f;
               m_moveTweener = m_transform.DOAnchorPos(new Vector2(targetX, targetY), time,
                       false).SetEase(Ease.Linear);
               m_moveTweener.onComplete = MoveOver;
       }

       /// <summary>
       /// A segment that completes while paused ends the chain.
       /// </summary>
       private void MoveOver()
       {
               if(m_pausing)
               {
                       return;
               }
               Move();
       }

       public void BeginDrag()
       {
               if(m_pausing)
               {
                       return;
               }
               if(m_stoping)
               {
                       return;
               }
               // Loops the "Dying" animation while the piece is held.
               m_skel.state.SetAnimation(1, "Dying", true);
       }

       public void Drag(Vector2 pos)
       {
               if(false == m_draging)
               {
                       return;
               }
               // m_moveTweener must exist, so BeginMove must run before any drag; the segment is
               // killed on every call, so the finger fully overrides movement.
               m_moveTweener.Kill();
               // Maps screen pixels to reference-resolution units centred on the origin, e.g. with
               // a 1280x720 reference on a 1280x720 screen, pixel (640, 360) becomes (0, 0).
               var ratioW = Singleton<PanelManager>.instance.RefWidth / Screen.width;
               var ratioH = Singleton<PanelManager>.instance.RefHeight / Screen.height;
               var ref_pos = new Vector2(pos.x * ratioW, pos.y * ratioH) - 
                       new Vector2(Singleton<PanelManager>.instance.RefWidth / 2,
                               Singleton<PanelManager>.instance.RefHeight / 2);
               m_transform.anchoredPosition = ref_pos;
       }

       /// <summary>
       /// Treats the area's anchoredPosition as its centre and uses strict bounds, so a point
       /// exactly on an edge is outside.
       /// </summary>
       bool IsInCauliArea(Vector2 pos)
       {
               var area = SingletonWindow<PickWindow>.instance.m_cauliArea;
               if(pos.x > area.anchoredPosition.x - area.rect.width / 2)
               {
                       if(pos.x < area.anchoredPosition.x + area.rect.width / 2)
                       {
                               if(pos.y > area.anchoredPosition.y - area.rect.height / 2)
                               {
                                       if(pos.y < area.anchoredPosition.y + area.rect.height / 2)
                                       {
                                               return true;
                                       }
                               }
                       }
               }
               return false;
       }

       bool IsInTomatoArea(Vector2 pos)
       {
               var area = SingletonWindow<PickWindow>.instance.m_tomatoArea;
               if (pos.x > area.anchoredPosition.x - area.rect.width / 2)
               {
                       if (pos.x < area.anchoredPosition.x + area.rect.width / 2)
                       {
                               if (pos.y > area.anchoredPosition.y - area.rect.height / 2)
                               {
                                       if (pos.y < area.anchoredPosition.y + area.rect.height / 2)
                                       {
                                               return true;
                                       }
                               }
                       }
               }
               return false;
       }

       public void DragOver()
       {
               if(m_pausing)
               {
                       return;
               }
               // The wrong area is tested first: it stops the music, plays the burst and ends the
               // game, leaving the piece in place.
               if ((m_type == VegetableType.Cauli && IsInTomatoArea(m_transform.anchoredPosition))
                       || (m_type == VegetableType.Tomato && IsInCauliArea(m_transform.anchoredPosition)))
               {
                       Main.AudioManager.StopBgm();
                       Main.AudioManager.Play(SoundID.FruitBurst);
                       m_transform.Find("Drop").gameObject.SetActive(false);
                       SingletonWindow<PickWindow>.instance.GameOver();
                       return;
               }
               else if ((m_type == VegetableType.Cauli && IsInCauliArea(m_transform.anchoredPosition))
                       || (m_type == VegetableType.Tomato && IsInTomatoArea(m_transform.anchoredPosition)))
               {
                       Main.AudioManager.Play(SoundID.FruitDrop);
                       m_skelGo.SetActive(false);
                       if(m_type == VegetableType.Cauli)
                       {
                               m_transform.DOAnchorPos(
                                       SingletonWindow<PickWindow>.instance.m_cauliArea.anchoredPosition + new Vector2(-30f, 0f), 0.2f);
                       }
                       else
                       {
                               m_transform.DOAnchorPos(SingletonWindow<PickWindow>.instance.m_tomatoArea.anchoredPosition+new Vector2(30f,0f),0.2f);
                       }
                       
                       m_transform.Find("Drop").gameObject.SetActive(true);
                       m_transform.Find("Drop").DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.2f).onComplete = () => {
                               Dispose();
                       };
                       SingletonWindow<PickWindow>.instance.Score(m_type);
                       return;
               }
               // A stopped piece stays where it was dropped instead of wandering again.
               if (m_stoping)
               {
                       return;
               }
               Move();
       }

       public void CheckTime()
       {
               if(m_draging)
               {
                       return;
               }
               if(null == m_transform)
               {
                       return;
               }
               // Age stops growing while the piece is held, and a disposed piece returns above
               // because Dispose nulls m_transform.
               m_bornTime += Time.deltaTime;
               // Past 8 seconds the piece plays "Boom" once, stops flashing, resets its tint to
               // white and ends the game.
               if(m_bornTime > ALIVETIME)
               {
                       Main.AudioManager.Play(SoundID.FruitBurst);
                       m_transform.Find("Drop").gameObject.SetActive(false);
                       m_skel.state.SetAnimation(1, "Boom", false);
                       m_warnTweener.Kill();
                       m_mpb.SetColor("_Color", Color.white);
                       m_render.SetPropertyBlock(m_mpb);
                       SingletonWindow<PickWindow>.instance.GameOver();
               }
               if(m_bornTime > WARNTIME && false == m_warning)
               {
                       m_warning = true;
                       // Lifts the flashing piece above the other pieces, which sit at +1.
                       m_render.sortingOrder = SingletonWindow<PickWindow>.instance.SortingOrder + 2;
                       Warn();
               }
       }

       void Warn()
       {
               // The empty 0.1 second Float tween acts as a timer; each completion flips the tint,
               // so the colour changes every 0.1 seconds and a full red-white cycle takes 0.2.
               m_warnTweener = DOVirtual.Float(0f, 1, .1f, (float obj) =>
               {

               });
               m_warnTweener.onComplete = WarnBreathe;
       }

       void WarnBreathe()
       {
               if(m_warnnow)
               {
                       m_mpb.SetColor("_Color", Color.white);
               }
               else
               {
                       m_mpb.SetColor("_Color", Color.red);
               }
               m_render.SetPropertyBlock(m_mpb);
               m_warnnow = !m_warnnow;
               Warn();
       }

       /// <summary>
       /// Pauses both tweens; the m_pausing flag also blocks collisions, drag start, drop handling
       /// and chaining until Resume clears it.
       /// </summary>
       public void Pause()
       {
               if(null != m_moveTweener)
               {
                       m_moveTweener.Pause();
               }
               if(null != m_warnTweener)
               {
                       m_warnTweener.Pause();
               }
               m_pausing = true;
       }

       public void Resume()
       {
               if(null != m_moveTweener)
               {
                       m_moveTweener.Play();
               }
               if (null != m_warnTweener)
               {
                       m_warnTweener.Play();
               }
               m_pausing = false;
       }

       /// <summary>
       /// Kills both tweens for good, and the flag keeps BeginDrag and DragOver from restarting
       /// movement; the object itself stays until Dispose.
       /// </summary>
       public void Stop()
       {
               m_stoping = true;
               if (null != m_moveTweener)
               {
                       m_moveTweener.Kill();
               }
               if (null != m_warnTweener)
               {
                       m_warnTweener.Kill();
               }
       }

       /// <summary>
       /// Kills both tweens, destroys the GameObject and drops the references.
       /// </summary>
       public void Dispose()
       {
               if (null != m_warnTweener)
               {
                       m_warnTweener.Kill();
               }
               m_warnTweener = null;
               if (null != m_moveTweener)
               {
                       m_moveTweener.Kill();
               }
               MonoBehaviour.Destroy(m_go);
               m_go = null;
               m_skel = null;
               m_skelGo = null;
               m_transform = null;
               m_moveTweener = null;
       }
    }
