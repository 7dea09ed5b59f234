/*
 * An alert box: Show makes it visible, sets the text and stores a callback. Releasing the close
 * button hides it and runs that callback once.
 */
using UnityEngine;
namespace ELROREL.UI {
	/// <summary>
	/// 提示框，关闭按钮抬起时隐藏并执行回调
	/// </summary>
	[AddComponentMenu("ELROREL/UI/MyAlert")]
	public class MyAlert : MyBaseObject {
		public UILabel label;
		public GameObject but_Close;
		
		private System.Action _callback;
		
		protected void Awake() 
		{ 
			UIEventListener.Get(but_Close).onPress += onCloseButtonPressHandler; 
		}
		
		protected void OnDestroy() 
		{ 
			UIEventListener.Get(but_Close).onPress -= onCloseButtonPressHandler; 
		}
		
		public void Show(string text) {
			Show(text, null);
		}
		
		public void Show(string text, System.Action callback) {
			myGameObject.SetActive(true);
			label.text = text;
			_callback = callback;
		}
		
		void onCloseButtonPressHandler(GameObject go, bool state) 
		{
			if (!state) 
			{
				myGameObject.SetActive(false);
				// The callback is cleared before it runs. A callback that calls Show again
				// therefore keeps its new callback instead of having it wiped.
				System.Action callback = _callback;
				_callback = null;
				if (callback != null) 
				{
					callback();
				}
			}
		}
	}
}
