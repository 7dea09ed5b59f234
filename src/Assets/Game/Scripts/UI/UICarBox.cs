/*
 * A car box screen that shows a translated title. Releasing its close button hides the screen
 * through the UI manager and then runs the callback stored by Reset(callback). Init hooks that
 * handler on wake, and Dispose unhooks it on destroy.
 */
using UnityEngine;
using System;
using ELROREL.Core;
using Assets.Game.Scripts.Data;

namespace Assets.Game.Scripts.UI
{
	/// <summary>
	/// The car box screen; closing it runs the callback given to Reset.
	/// </summary>
	[AddComponentMenu("Game/UI/UICarBox")]
	public class UICarBox : UIBase
	{
		#region Attributes

		public UILabel lab_Title;
		public GameObject but_Close;

		private Action _callback;

		#endregion

		#region Method

		public override void Init()
		{
			UIEventListener.Get(but_Close).onPress += onCloseButtonPressHandler;
		}

		public override void Reset()
		{
			lab_Title.text = LanguageHelper.Instance.GetString("CAR BOX");
		}

		public void Reset(Action callback)
		{
			_callback = callback;
			Reset();
		}

		public override void Dispose()
		{
			UIEventListener.Get(but_Close).onPress -= onCloseButtonPressHandler;
		}

		#endregion

		#region Event/Delegate

		private void onCloseButtonPressHandler(GameObject go,bool state)
		{
			// state is false when the touch lifts, so the screen closes on release, not on press.
			if(!state)
			{
				Global.GetUIManager.CloseUI(myGameObject);
				if(_callback != null)
				{
					_callback();
				}
			}
		}

		#endregion
	}
}
