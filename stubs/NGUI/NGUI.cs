// Stand-in for the NGUI user interface library: widgets hold their values (nothing is drawn),
// tweens finish on a later frame, and touches arrive as the OnPress and OnClick messages.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int width = 100;
	public int height = 100;
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
	public Color color = Color.white;
}

public class UISprite : UIWidget
{
	public string spriteName;

	/// <summary>The art is blank, so the sprite keeps its size.</summary>
	public void MakePixelPerfect() { }
}

public class UIButton : MonoBehaviour
{
	public string normalSprite;

	/// <summary>A disabled button gets no touches.</summary>
	public bool isEnabled = true;
}

public class EventDelegate
{
	public delegate void Callback();

	private readonly Callback mCallback;

	public EventDelegate(Callback call) { mCallback = call; }

	public void Execute() { if (mCallback != null) mCallback(); }

	/// <summary>Runs each delegate of the list; the list may change while it runs.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray()) d.Execute();
	}
}

public class UIPlayTween : MonoBehaviour
{
	public bool resetOnPlay;
	public int tweenGroup;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private int mPlayFrame = -1;

	/// <summary>The tween finishes on a later frame, then onFinished runs.</summary>
	public void Play(bool forward)
	{
		mPlayFrame = Time.frameCount;
	}

	void Update()
	{
		if (mPlayFrame >= 0 && Time.frameCount > mPlayFrame)
		{
			mPlayFrame = -1;
			EventDelegate.Execute(onFinished);
		}
	}
}

public class UIPopupList : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	private string mValue;

	/// <summary>Setting a different value runs onChange.</summary>
	public string value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			mValue = value;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onPress;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}

	void OnClick() { if (onClick != null) onClick(gameObject); }

	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
}

/// <summary>NGUI's touch dispatcher: the host's touches.</summary>
public static class UICamera
{
	/// <summary>A touch on go: OnPress(true), OnPress(false), then OnClick while it stays shown.</summary>
	public static void Press(GameObject go)
	{
		UIButton button = go.GetComponent<UIButton>();
		if (!go.activeInHierarchy || (button != null && !button.isEnabled)) return;
		go.SendMessage("OnPress", true);
		go.SendMessage("OnPress", false);
		if (go.activeInHierarchy) go.SendMessage("OnClick");
	}

	/// <summary>A drag on go while it is shown: OnDrag with the move since the last one.</summary>
	public static void Drag(GameObject go, Vector2 delta)
	{
		if (go.activeInHierarchy) go.SendMessage("OnDrag", delta);
	}
}
