/*
 * Runs a flappy-bird style minigame inside a window. While the game flag is set, OnFixedUpdate
 * scrolls the background and pipes to the left and turns taps into an upward speed that decays
 * into a capped fall. A timer created by RecycleGen calls GenPipe, which reuses pooled pipes that
 * have scrolled off the left edge. The bird's trigger callbacks add a point when it leaves a
 * "Right" collider and end the run on any other contact, either offering a paid relive or passing
 * the score to ActivityWindow. A successful relive purchase restarts through OnClickStart but
 * keeps the score.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FlapWindow : SingletonWindow<FlapWindow>, IActivity {
	private RectTransform m_backGround;
	private GameObject m_pipe;
	/// <summary>
	/// Every pipe ever instantiated, active or idle; ClearPipe destroys all of them, and
	/// OnFixedUpdate iterates them all but moves only active ones.
	/// </summary>
	private List<GameObject> m_pipeLst;
	/// <summary>
	/// Pipes deactivated after passing x = -800, dequeued by GenPipe before any new clone is made.
	/// </summary>
	private Queue<GameObject> m_idlePipes;
	/// <summary>
	/// Only one of the two speeds moves the bird in a given call: while m_riseSpeed is nonzero it
	/// lifts the bird and decays, otherwise m_dropSpeed builds up downward.
	/// </summary>
	private Vector2 m_riseSpeed = Vector2.zero;
	private Vector2 m_dropSpeed = Vector2.zero;
	private int m_score;
	private bool m_gaming;
	private bool m_isover;
	private Timer m_genPipeTimer;
	private Tweener m_rotationTweener;
	private Tweener m_positionTweener;
	/// <summary>
	/// Index into PropID.ActivityRelive that sets the relive price; Start resets it and each relive
	/// purchase increments it.
	/// </summary>
	private int m_reliveNum;

	public override string bundle
	{
		get
		{
			return "flap";
		}
	}

	private void GenPipe()
	{
		GameObject gameObject;
		if (m_idlePipes.Count > 0)
		{
			gameObject = m_idlePipes.Dequeue();
		}
		else
		{
			// A fresh clone is parented under "pipes" and its transform is reset before it joins
			// the pool list.
			gameObject = GameObject.Instantiate<GameObject>(m_pipe);
			gameObject.transform.SetParent(Find<Transform>("pipes"));
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localEulerAngles = Vector3.zero;
			m_pipeLst.Add(gameObject);
		}
		// The int overload excludes its upper bound, so the gap height is between -20 and 179; the
		// pipe starts at x = 840, off the right side.
		int posY = UnityEngine.Random.Range(-20, 180);
		gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(840f, posY);
		gameObject.SetActive(true);
	}

	private void ClearPipe()
	{
		// The idle queue is cleared first because every pipe it holds is destroyed below.
		m_idlePipes.Clear();
		for (int i = 0; i < m_pipeLst.Count; i++)
		{
			UnityEngine.Object.Destroy(m_pipeLst[i]);
		}
		m_pipeLst.Clear();
	}

	private void RecycleGen()
	{
		// A new timer replaces the old one on each start; Pause, Resume, ToRelive, GameOver and
		// OnClose act on whichever timer was created last.
		m_genPipeTimer = new Timer(1.5f, 100000, delegate
		{
			GenPipe();
		}, null);
		m_genPipeTimer.Start();
	}

	public override void OnInit()
	{
		base.OnInit();
		m_idlePipes = new Queue<GameObject>();
		m_pipeLst = new List<GameObject>();
		m_pipe = Find("pipes/pipe");
		m_backGround = Find<RectTransform>("bg");
		Find<Collider2DToSobj>("bird").RegisterTriggerEnterFunc(EnterTrigger);
		Find<Collider2DToSobj>("bird").RegisterTriggerExitFunc(ExitTrigger);
	}

	private void ExitTrigger(UnityEngine.Object obj)
	{
		GameObject gameObject = obj as GameObject;
		// Leaving a "Right" collider adds one point, so passing a pipe gap once scores 1.
		if (m_gaming && gameObject.name.Equals("Right"))
		{
			m_score++;
			RefreshScore();
		}
	}

	private void EnterTrigger(UnityEngine.Object self, UnityEngine.Object obj)
	{
		GameObject gameObject = obj as GameObject;
		// Entering a "Right" collider is not a crash, so it is ignored here.
		if (gameObject.name.Equals("Right"))
		{
			return;
		}
		if (!m_gaming)
		{
			return;
		}
		// A ground hit drops the bird to y = -820 over 0.6 s at once; a pipe hit plays the
		// collision sound and only after a 0.6 s delay freezes the animation, drops the bird and
		// turns it nose-down.
		if (gameObject.name.Equals("ground"))
		{
			Main.AudioManager.StopBgm();
			Main.AudioManager.Play(SoundID.BirdDrop, false);
			m_positionTweener = Find<RectTransform>("bird").DOAnchorPosY(-820f, 0.6f).SetEase(Ease.Linear);
		}
		else
		{
			Main.AudioManager.StopBgm();
			Main.AudioManager.Play(SoundID.BirdCollide, false);
			Timer timer = new Timer(0.6f, 1, delegate
			{
				Main.AudioManager.Play(SoundID.BirdDrop, false);
				Find<Spine.Unity.SkeletonAnimation>("bird").state.TimeScale = 0f;
				this.m_positionTweener = Find<RectTransform>("bird").DOAnchorPosY(-820f, 0.6f).SetEase(Ease.Linear);
				Find<RectTransform>("bird").DOLocalRotate(new Vector3(0f, 0f, -90f), 0.2f, RotateMode.Fast);
			}, null);
			timer.Start();
		}
		// Both branches clear m_gaming and stop the pipe timer, which halts scrolling and input in
		// OnFixedUpdate.
		if (SingletonManager<UserMgr>.instance.Paid)
		{
			ToRelive();
		}
		else
		{
			GameOver();
		}
	}

	private void ToRelive()
	{
		m_gaming = false;
		m_riseSpeed = Vector2.zero;
		m_dropSpeed = Vector2.zero;
		m_genPipeTimer.Stop();
		// The index is clamped to the last entry; with three relive props and m_reliveNum = 5,
		// index 2 is used, so the last price repeats.
		int propid = PropID.ActivityRelive[Mathf.Min(m_reliveNum, PropID.ActivityRelive.Count - 1)];
		PropBase propBase = Singleton<PropBaseManager>.instance.Find(propid, -1, -1, -1);
		Singleton<WindowFactory>.instance.CreateWindow(WindowType.TitleWindow, null);
		Util.ShowConfirmAndCancleWindow(string.Format(Util.GetContent("Activity_Tip1"), propBase.Diamond), delegate
		{
			Singleton<WindowManager>.instance.CloseWindow(WindowType.TitleWindow);
			// If the player cannot afford it the run ends; otherwise only a purchase request is
			// sent, and play resumes later in OnSuccessBuyGood.
			if (propBase.Diamond > SingletonManager<UserMgr>.instance.Diamond)
			{
				SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughDiamond"));
				GameOver();
			}
			else
			{
				SingletonManager<MarketMgr>.instance.ReqBuy(propid, (int)EnumPayType.Money, 1);
			}
		}, delegate
		{
			Singleton<WindowManager>.instance.CloseWindow(WindowType.TitleWindow);
			GameOver();
		});
	}

	private void GameOver()
	{
		m_gaming = false;
		m_isover = true;
		m_riseSpeed = Vector2.zero;
		m_dropSpeed = Vector2.zero;
		m_genPipeTimer.Stop();
		SingletonWindow<ActivityWindow>.instance.GameOver(ActivityType.Flap, m_score);
	}

	private void RefreshScore()
	{
		// The scale is reset first so a pop still running from a previous point does not carry
		// over; a score of 0 shows no pop.
		Find<RectTransform>("Score").localScale = Vector2.one;
		if (m_score != 0)
		{
			Find<RectTransform>("Score").DOScale(1.5f, 0.1f).SetEase(Ease.InCubic).onComplete = delegate
			{
				Find<RectTransform>("Score").DOScale(1f, 0.1f).SetEase(Ease.OutCubic);
			};
		}
		Find<Text>("Score").text = m_score + string.Empty;
	}

	public override void OnShow(params object[] param)
	{
		base.OnShow(param);
		// The bird's mesh renderer is drawn one order above the window so it shows over the UI.
		Find<MeshRenderer>("bird").sortingOrder = SortingOrder + 1;
		Find<Spine.Unity.SkeletonAnimation>("bird").state.SetAnimation(1, "Idle", true);
		m_gaming = false;
		m_isover = false;
		m_score = 0;
		RefreshScore();
	}

	public override void RegistEvents()
	{
		RegistEvent(UIEventType.OnSuccessBuyGood, OnSuccessBuyGood);
		base.RegistEvents();
	}

	private void OnSuccessBuyGood(object[] param)
	{
		// Purchases of any prop other than a relive prop are ignored.
		if (!PropID.ActivityRelive.Contains(Convert.ToInt32(param[0])))
		{
			return;
		}
		this.m_reliveNum++;
		// The falling tween is killed so it does not keep pulling the bird down after the restart
		// repositions it.
		if (this.m_positionTweener != null)
		{
			this.m_positionTweener.Kill(false);
		}
		// OnClickStart zeroes the score, so it is saved and restored so that the relive continues
		// the same run.
		int score = this.m_score;
		OnClickStart(null, null);
		this.m_score = score;
		this.RefreshScore();
	}

	public override void OnFixedUpdate()
	{
		base.OnFixedUpdate();
		// The scroll speed is 300 units per second of deltaTime.
		float step = 300f * Time.deltaTime;
		if (!this.m_gaming)
		{
			return;
		}
		this.m_backGround.anchoredPosition -= new Vector2(step, 0f);
		// The background wraps: once past x = -640 it jumps to x = 2300.
		if (this.m_backGround.anchoredPosition.x < -640f)
		{
			this.m_backGround.anchoredPosition = new Vector2(2300f, 0f);
		}
		if (this.m_pipeLst.Count > 0)
		{
			for (int i = 0; i < this.m_pipeLst.Count; i++)
			{
				if (this.m_pipeLst[i].activeSelf)
				{
					RectTransform component = this.m_pipeLst[i].GetComponent<RectTransform>();
					component.anchoredPosition -= new Vector2(step, 0f);
					// Off-screen pipes stay in m_pipeLst but are deactivated, so later passes skip
					// them until GenPipe reuses them.
					if (component.anchoredPosition.x < -800f)
					{
						this.m_pipeLst[i].SetActive(false);
						this.m_idlePipes.Enqueue(this.m_pipeLst[i]);
					}
				}
			}
		}
		// A tap sets an upward speed of 800, cancels any fall, tilts the bird up to 30 degrees and
		// restarts a 0.8 s rotation toward -90.
		if (Input.GetMouseButtonDown(0))
		{
			Main.AudioManager.Play(SoundID.ClickBird, false);
			this.m_riseSpeed = new Vector2(0f, 800f);
			this.m_dropSpeed = Vector2.zero;
			this.Find<RectTransform>("bird").localEulerAngles = new Vector3(0f, 0f, 30f);
			if (this.m_rotationTweener != null)
			{
				this.m_rotationTweener.Kill(false);
			}
			this.m_rotationTweener = this.Find<RectTransform>("bird").DOLocalRotate(new Vector3(0f, 0f, -90f), 0.8f, RotateMode.Fast).SetEase(Ease.Linear);
		}
		// Falling speed grows by -24 per call and is capped at -640; it passes -640 on the 27th
		// call (27 × 24 = 648), which snaps the bird nose-down and stops the rotation tween.
		if (this.m_riseSpeed == Vector2.zero)
		{
			this.m_dropSpeed += new Vector2(0f, -24f);
			if (this.m_dropSpeed.y < -640f)
			{
				this.m_dropSpeed = new Vector2(0f, -640f);
				this.Find<RectTransform>("bird").localEulerAngles = new Vector3(0f, 0f, -90f);
				this.m_rotationTweener.Kill(false);
			}
			this.Find<RectTransform>("bird").anchoredPosition += this.m_dropSpeed * Time.deltaTime;
		}
		else
		{
			// From 800 the rise loses 24 per call; the 34th call reaches -16, which is clamped to
			// zero, and falling starts on the next call.
			if (this.m_riseSpeed.y > 0f)
			{
				this.m_riseSpeed += new Vector2(0f, -24f);
			}
			if (this.m_riseSpeed.y < 0f)
			{
				this.m_riseSpeed = Vector2.zero;
			}
			this.Find<RectTransform>("bird").anchoredPosition += this.m_riseSpeed * Time.deltaTime;
		}
	}

	public override void OnClose()
	{
		base.OnClose();
		if (this.m_genPipeTimer != null)
		{
			this.m_genPipeTimer.Stop();
		}
	}

	public void OnClickStart(GameObject go, PointerEventData data)
	{
		Main.AudioManager.Play(SoundID.FlapBGM, false);
		this.ClearPipe();
		this.RecycleGen();
		// The restart puts the bird back at (-135, 58) upright and clears both speeds and the
		// score.
		this.Find<RectTransform>("bird").anchoredPosition = new Vector2(-135f, 58f);
		this.m_gaming = true;
		this.m_isover = false;
		this.m_score = 0;
		this.m_riseSpeed = Vector2.zero;
		this.m_dropSpeed = Vector2.zero;
		this.Find<RectTransform>("bird").localEulerAngles = new Vector3(0f, 0f, 0f);
		this.RefreshScore();
		// The animation time scale is restored because a pipe collision sets it to 0.
		this.Find<Spine.Unity.SkeletonAnimation>("bird").state.TimeScale = 1f;
	}

	public void Pause()
	{
		this.m_gaming = false;
		this.m_genPipeTimer.Pause();
	}

	public void Resume()
	{
		this.m_gaming = true;
		this.m_genPipeTimer.Resume();
	}

	public void Start(object[] args)
	{
		// The relive count restarts for each session, so the first relive uses the first price
		// again.
		this.m_reliveNum = 0;
		SingletonManager<ActivityMgr>.instance.ReqFlapStart();
		Main.AudioManager.StopBgm();
		this.OnClickStart(null, null);
	}

	public void Over()
	{
		// Ending the activity swaps the minigame music back to the activity music.
		Main.AudioManager.StopBgm();
		Main.AudioManager.Play(SoundID.ActivityBGM, false);
	}
}
