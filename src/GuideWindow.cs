/*
 * Drives tutorial steps as an overlay. DoStep accepts each step id once and, if the step has a
 * mask, queues it. OnUpdate starts each queued step once its delay has elapsed: it pauses the
 * scene, places the "Force" mask, tip and finger over the target button, and picks a per-frame
 * animation, either a slide animation keyed by step id or the common tap animation. A click on the
 * mask forwards to the target window's click handler, ends the step and chains to the GuideBase
 * NextStep when it is nonzero. m_accTime is -1 from DoStep until a step starts, which Guiding and
 * OverSlideStep read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class GuideWindow : SingletonWindow<GuideWindow> {
	private RectTransform fingerRt;
	private RectTransform arrowRt;
	private int m_curForceStep;
	private Vector2 m_mouseBeginPos;
	private float m_accTime;
	private List<GuideWindow.GuideStepItem> m_stepList;
	/// <summary>
	/// Step ids 1, 4, 5 and 6 get slide animations; every other step uses CommonUpdate.
	/// </summary>
	private Dictionary<int, UnityEngine.Events.UnityAction> m_slideUpdate = new Dictionary<int, UnityEngine.Events.UnityAction>();
	/// <summary>
	/// A step id maps to false from DoStep until it starts, then to true; the key alone blocks
	/// DoStep from repeating that id.
	/// </summary>
	private Dictionary<int, bool> m_tempEverGuide = new Dictionary<int, bool>();
	private bool isPlayGuideClickSound;
	private UnityEngine.Events.UnityAction m_updateFunc;
	private UIEventListener.VoidHandle m_clickFunc;

	public override string bundle
	{
		get
		{
			return "guide";
		}
	}
		/// <summary>
		/// This is true only while a started step has a slide animation.
		/// </summary>
		public bool SlideGuiding
{
get
{
if (this.m_curForceStep == 0)
{
			return false;
		}
		UnityEngine.Events.UnityAction unityAction;
		this.m_slideUpdate.TryGetValue(this.m_curForceStep, out unityAction);
		if (unityAction != null)
		{
			return true;
		}
		return false;
	}
		}
		public bool Guiding
{
get
{
return this.m_accTime > -1f;
}
		}

		/// <summary>
		/// Ids never requested, and requested steps that have not started yet, both return false.
		/// </summary>
		public bool IsStepDoing(int id)
{
bool result = false;
this.m_tempEverGuide.TryGetValue(id, out result);
return result;
		}

		public override void OnInit()
{
this.m_tempEverGuide.Clear();
this.SortingOrder = 60;
this.m_mouseBeginPos = Vector2.zero;
this.m_slideUpdate.Add(1, this.NotBackSlideUpdate);
this.m_slideUpdate.Add(4, this.EmptyUpdate);
this.m_slideUpdate.Add(5, this.CrazySlideUpdate);
this.m_slideUpdate.Add(6, this.HorizontalSlideUpdate);
this.m_stepList = new List<GuideWindow.GuideStepItem>();
this.fingerRt = this.Find<RectTransform>("Force/Mask/Finger");
this.arrowRt = this.Find<RectTransform>("Force/Mask/Image");
base.OnInit();
		}

		public override void OnShow(params object[] param)
{
base.OnShow(param);
this.Find("Force").SetActive(false);
		}

		public override void OnClose()
{
Util.Log("guide ! Close!");
Main.AudioManager.Stop(SoundID.GuideClickSound);
Main.AudioManager.Stop(SoundID.GuideSlideSound);
base.OnClose();
		}

		public override void RegistEvents()
{
this.Register(this.Find("Force/Mask/Button"), true).onClick = this.OnClick;
base.RegistEvents();
		}

		public override void OnUpdate()
{
if (this.m_stepList.Count > 0)
{
// Items stay in the list after running; m_done keeps each one from starting twice.
for (int i = 0; i < this.m_stepList.Count; i++)
{
GuideWindow.GuideStepItem guideStepItem = this.m_stepList[i];
guideStepItem.m_now += Time.deltaTime;
if (guideStepItem.m_now - guideStepItem.m_beginTime > guideStepItem.m_step.delay && !guideStepItem.m_done)
{
this.ToDoStep(guideStepItem.m_step);
guideStepItem.m_done = true;
}
}
}
if (this.m_updateFunc != null)
{
this.m_updateFunc();
}
base.OnUpdate();
		}

		private void OnClick(GameObject go, PointerEventData data)
{
if (this.m_clickFunc != null)
{
// NextStep is read before OverStep because OverStep resets m_curForceStep to 0.
this.m_clickFunc(null, null);
GuideBase guideBase = Singleton<GuideBaseManager>.instance.Find(this.m_curForceStep, -1, -1, -1);
int nextStep = guideBase.NextStep;
this.OverStep(this.m_curForceStep);
if (nextStep != 0)
{
this.DoStep(nextStep);
}
}
		}

		private void ToDoStep(GuideStep step)
{
Util.Log("ToDoStep" + step.ID);
// Step 4 spawns an extra floating item at the button and, below, hides the finger.
if (step.ID == 4)
{
Singleton<FloatItemManager>.instance.ExtraFloat(FloatItemID.AtkUp, step.btnPosition);
}
this.m_accTime = 0f;
this.m_curForceStep = step.ID;
this.m_tempEverGuide[step.ID] = true;
Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnGuide, new object[]
{
step.ID
});
Singleton<SceneManager>.instance.Pause();
this.Find("Force").SetActive(true);
// The mask is half transparent, except for step 6, where it is fully transparent.
this.Find<Image>("Force/Mask").color = new Color(1f, 1f, 1f, 0.5f);
if (step.ID == 6)
{
this.Find<Image>("Force/Mask").color = new Color(1f, 1f, 1f, 0f);
}
this.Find("Force/Mask/Finger").SetActive(step.ID != 4);
this.Find<Text>("Force/Tip/Text").text = step.tipStr;
this.Find<RectTransform>("Force/Tip").anchoredPosition = step.tipPosition;
this.Find<RectTransform>("Force/Mask").anchoredPosition = step.btnPosition;
this.Find("Force/Mask/Image").SetActive(false);
// TryGetValue leaves m_updateFunc null for ids without a slide animation; those steps fall back to
// CommonUpdate with the arrow image shown, while slide steps play the slide sound.
this.m_slideUpdate.TryGetValue(step.ID, out this.m_updateFunc);
if (this.m_updateFunc == null)
{
this.Find("Force/Mask/Image").SetActive(true);
this.m_updateFunc = this.CommonUpdate;
}
else
{
Main.AudioManager.Play(SoundID.GuideSlideSound, true);
}
if (!string.IsNullOrEmpty(step.btnName))
{
// btnName holds a window name, then the path inside it. For "A/B/C", the substring starts at 1 + 1
// = 2 with length 5 - 1 - 1 = 3, giving window "A" and path "B/C".
string[] array = step.btnName.Split(new char[]
{
'/'
});
string name = step.btnName.Substring(array[0].Length + 1, step.btnName.Length - array[0].Length - 1);
Window window = Singleton<WindowManager>.instance.GetWindowTypeByName(array[0]);
this.m_clickFunc = window.Register(window.Find(name), true).onClick;
}
		}

		public void DoStep(int stepID)
{
Util.Log("引导" + stepID);
// Each id is handled at most once until OnInit clears m_tempEverGuide.
if (this.m_tempEverGuide.ContainsKey(stepID))
{
return;
}
this.m_accTime = -1f;
this.m_tempEverGuide.Add(stepID, false);
base.Show();
GuideStep step = SingletonManager<GuideMgr>.instance.GetStep(stepID);
// A step that is missing or has no mask is still recorded and shows the window, but nothing is
// queued, so m_accTime stays -1.
if (step != null && step.mask)
{
GuideWindow.GuideStepItem guideStepItem = new GuideWindow.GuideStepItem();
guideStepItem.m_beginTime = Time.timeSinceLevelLoad;
guideStepItem.m_now = Time.timeSinceLevelLoad;
guideStepItem.m_step = step;
guideStepItem.m_done = false;
this.m_stepList.Add(guideStepItem);
}
		}

		private void EmptyUpdate()
{
float f = 0.95f + 0.05f * Math.Abs(Mathf.Sin(6.28318548f * this.m_accTime));
this.arrowRt.localScale = Vector3.one * f;
		}

		private void CommonUpdate()
{
this.m_accTime += Time.unscaledDeltaTime;
// The constant is 2π; |sin(2πt)| repeats every 0.5 s, bobbing the finger between y 0 and 10 while
// the finger and arrow scale between 0.95 and 1.
this.fingerRt.anchoredPosition = new Vector2(0f, 10f * Math.Abs(Mathf.Sin(6.28318548f * this.m_accTime)));
float f = 0.95f + 0.05f * Math.Abs(Mathf.Sin(6.28318548f * this.m_accTime));
this.fingerRt.localScale = Vector3.one * f;
this.arrowRt.localScale = Vector3.one * f;
if (!this.isPlayGuideClickSound)
{
this.isPlayGuideClickSound = true;
Main.AudioManager.Play(SoundID.GuideClickSound, true);
}
		}

		private void CrazySlideUpdate()
{
this.m_accTime += Time.unscaledDeltaTime;
// sin(5πt) repeats every 0.4 s, swinging the finger diagonally between -250 and 250 on both axes.
float f = 250f * Mathf.Sin(15.7079639f * this.m_accTime);
this.fingerRt.anchoredPosition = new Vector2(f, f);
f = 0.95f + 0.05f * Math.Abs(Mathf.Sin(6.28318548f * this.m_accTime));
this.arrowRt.localScale = Vector3.one * f;
		}

		private void HorizontalSlideUpdate()
{
this.m_accTime += Time.unscaledDeltaTime;
// The finger swings horizontally within ±100 once per second.
this.fingerRt.anchoredPosition = new Vector2(100f * Mathf.Sin(6.28318548f * this.m_accTime), 0f);
float f = 0.95f + 0.05f * Math.Abs(Mathf.Sin(6.28318548f * this.m_accTime));
this.arrowRt.localScale = Vector3.one * f;
		}

		private void NotBackSlideUpdate()
{
this.m_accTime += Time.unscaledDeltaTime;
// The finger moves right at 250 units per second; after it passes x = 250 (about 1 s), m_accTime
// resets and the next frame starts it from 0.
float f = 250f * this.m_accTime;
this.fingerRt.anchoredPosition = new Vector2(f, 0f);
if (f > 250f)
{
this.m_accTime = 0f;
}
f = 0.95f + 0.05f * Math.Abs(Mathf.Sin(6.28318548f * this.m_accTime));
this.arrowRt.localScale = Vector3.one * f;
		}

		public void OverStep(int stepID)
{
Util.Log("guide over:" + stepID);
this.m_updateFunc = null;
this.m_clickFunc = null;
this.m_curForceStep = 0;
this.Find("Force").SetActive(false);
Singleton<SceneManager>.instance.Continue(false);
this.isPlayGuideClickSound = false;
Main.AudioManager.Stop(SoundID.GuideClickSound);
Main.AudioManager.Stop(SoundID.GuideSlideSound);
		}

		public void OverSlideStep()
{
// A negative m_accTime means a step was requested but has not started, so there is nothing to end
// yet.
if (this.m_accTime < 0f)
{
return;
}
this.OverStep(this.m_curForceStep);
		}
	private class GuideStepItem
	{
		public float m_beginTime;
		public float m_now;
		public GuideStep m_step;
		public bool m_done;
	}
}
