/*
 * Unity components built on NGUI widgets for menu items, button press sounds, tips, a scene-switch
 * overlay and size-based scaling. Menu items report clicks to an owning menu, and press sounds go
 * through the global sound manager. The tip and scene-switch components drive UIPlayTween
 * animations whose finish events deactivate or destroy the object, or run a caller's one-shot
 * callback. ZoomUI shrinks its own transform once per enable to fit a container.
 */
using UnityEngine;
namespace ELROREL.UI {
	/// <summary>
	/// 用于弹出菜单界面的列表按钮
	/// </summary>
	[AddComponentMenu("ELROREL/UI/MyMenuItem")]
	public class MyMenuItem : MyBaseObject {
		public UILabel myLabel;
		
		/// <summary>
		/// Cached by myButton after the first lookup, so GetComponent runs only while this field is
		/// still null.
		/// </summary>
		private UIButton _myButton;
		
		public UIButton myButton 
		{ 
			get 
			{
				if (_myButton == null) 
				{
					_myButton = GetComponent<UIButton>();
				}
				return _myButton;
			}
		}

		public MyMenu parent;
		
		protected void Awake() 
		{ 
			// Subscribing in Awake and removing the same handler in OnDestroy keeps the listener
			// from calling back into a destroyed item.
			UIEventListener.Get(myGameObject).onClick += onClickHandler; 
		}

		protected void OnDestroy() 
		{ 
			UIEventListener.Get(myGameObject).onClick -= onClickHandler; 
		}
		
		void onClickHandler(GameObject go) 
		{ 
			// Items without a parent menu ignore clicks.
			if (parent != null) 
			{ 
				parent.ClickItem(this); 
			} 
		}
	}
	
	/// <summary>
	/// 挂载在按钮上面的标签,按下和抬起分别设置
	/// </summary>
	[AddComponentMenu("ELROREL/UI/MyPressSound")]
	public class MyPressSound : MonoBehaviour {
		public string pressDownSound;
		public string pressUpSound;
		/// <summary>
		/// NGUI passes true on press and false on release; a null or empty sound name skips
		/// playback for that phase.
		/// </summary>
		void OnPress(bool isPressed) {
			if (isPressed){
				if(!string.IsNullOrEmpty(pressDownSound))
					ELROREL.Core.Global.GetSoundManager.PlayEF(pressDownSound, 1f, 1f);
			}else{
				if(!string.IsNullOrEmpty(pressUpSound))
					ELROREL.Core.Global.GetSoundManager.PlayEF(pressUpSound, 1f, 1f);
			}
		}
	}
	
	
	/// <summary>
	/// 长时间显示提示组件（可用于消息盒子里）
	/// </summary>
	[AddComponentMenu("ELROREL/UI/MyStayTips")]
	public class MyStayTips : MyBaseObject {
		public UILabel label;
		public UIPlayTween playTween;
	
		void Awake() 
		{ 
			// Makes each Show restart the tween from its beginning instead of continuing from
			// where it stopped.
			playTween.resetOnPlay = true;
		}

		public void Show(string text) {
			myGameObject.SetActive(true);
			label.text = text;
			playTween.Play(true);
		}
		public void Hide() {
			myGameObject.SetActive(false);		
		}
	}
	
	/// <summary>
	/// 切换场景动画
	/// </summary>
	[AddComponentMenu("ELROREL/UI/MySwitchScene")]
	public class MySwitchScene : MyBaseObject {
		public UIPlayTween playTween;
		public UISprite spr_Logo;
		
		/// <summary>
		/// One-shot action, run and cleared in onPlayTweenFinishedHandler.
		/// </summary>
		public System.Action callback;

		protected void Awake() {
			playTween.resetOnPlay = true;
			playTween.onFinished.Add(new EventDelegate(onPlayTweenFinishedHandler));
		}
		protected void OnDestroy() {
			playTween.onFinished.Clear();
		}
		public void Play(int group, System.Action callback = null) {
			// Tweens would run slowed while time is scaled down, so normal speed is restored
			// first.
			if(Time.timeScale<1) Time.timeScale=1;
			
			spr_Logo.spriteName = (Assets.Game.Scripts.Data.GameLocalDataHelper.Instance.data.language == 2?"logo-chinese":"logo-english");
			spr_Logo.MakePixelPerfect ();
			
			// Group 0 plays the show tween only while the overlay is hidden, and group 1 plays the
			// hide tween only while it is visible; otherwise the callback runs at once, e.g.
			// Play(0, cb) on an overlay already shown calls cb immediately without animating.
			// Other group values do nothing.
			if(group == 0){
				if(!myGameObject.activeSelf)
				{
					myGameObject.SetActive(true);
					playTween.tweenGroup=group;
					this.callback = callback;
					playTween.Play(true);
				}
				else if(callback!=null){
					callback();
				}
			}
			else if(group==1)
			{
				if(myGameObject.activeSelf)
				{
					playTween.tweenGroup=group;
					this.callback = callback;
					playTween.Play(true);
				}
				else if(callback!=null){
					callback();
				}
			}
		}
		void onPlayTweenFinishedHandler() {
			// Only the hide group turns the overlay off when it finishes.
			if(playTween.tweenGroup==1){
				myGameObject.SetActive(false);
			}
			if(callback!=null){
				callback();
				// Cleared so a later finish event without a new Play does not run the action
				// again.
				callback=null;
			}
		}
	}
	
	/// <summary>
	/// 普通提示信息组件
	/// </summary>
	[AddComponentMenu("ELROREL/UI/MyTips")]	
	public class MyTips : MyBaseObject {
		public UILabel label;
		public UIPlayTween playTween;
	
		void Awake() {
			// The tip starts animating as soon as it is created and destroys itself when the tween
			// ends.
			playTween.Play(true);
			playTween.onFinished.Add(new EventDelegate(onTweenFinishedHandler));
		}
		
		public void SetText(string text) {
			label.text = text;
		}

		void onTweenFinishedHandler() {
			Destroy(myGameObject);
		}
		void OnDestroy() {
			playTween.onFinished.Clear();
		}
	}
	
	/// <summary>
	/// UI界面要坐的缩放比例
	/// </summary>
	public enum ZoomRefer
	{
		Height,
		Width
	}

	/// <summary>
	/// UI界面缩放组件，按高度或宽度缩放
	/// </summary>
	[ExecuteInEditMode]
	[AddComponentMenu("ELROREL/UI/ZoomUI")]	
	public class ZoomUI : MyBaseObject 
	{
		public UIWidget container;
		public ZoomRefer refer = ZoomRefer.Height;
		public int contentWidth;
		public int contentHeight;
		
		/// <summary>
		/// Set on each enable and cleared once a scale is applied, so scaling happens at most once
		/// per enable.
		/// </summary>
		private bool _needZoom = false;
		
		protected void OnEnable()
		{
			_needZoom = true;
		}
		
		protected void Update()
		{ 
			if (container != null && _needZoom) 
			{
				// When the sizes match, no scale is applied and the check repeats every frame.
				if (container.width != contentWidth || container.height != contentHeight) 
				{
					float scaleCoefficient = 1;
					if (refer == ZoomRefer.Height) 
					{
						// The factor is capped at 1, so content is only shrunk: a container 540
						// wide against a contentWidth of 720 gives 0.75.
						scaleCoefficient = container.width >= contentWidth ? 1 : container.width * 1f / contentWidth;
					} 
					else 
					{
						scaleCoefficient = container.height >= contentHeight ? 1 : container.height * 1f / contentHeight;
					}
					
					myTransform.localScale = new Vector3(scaleCoefficient, scaleCoefficient, scaleCoefficient);
					
					_needZoom = false;
				}
			}
		}
	}	
}
