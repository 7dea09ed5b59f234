/*
 * Shows gold just won. Reset(gold, callback) adds the amount to the stored gold, saves at once and
 * shows it as "+gold". Releasing close hides the box and then runs the callback. The Reset without
 * arguments does nothing.
 */
using UnityEngine;
using System;
using ELROREL.Core;
using Assets.Game.Scripts.Data;

namespace Assets.Game.Scripts.UI
{
	/// <summary>
	/// Shows gold just won; the gold is added and saved when it opens, and closing runs the
	/// callback.
	/// </summary>
	[AddComponentMenu("Game/UI/UIGoldBox")]
	public class UIGoldBox : UIBase
	{
		#region Attributes

		public UILabel lab_Gold;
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
		}

		public void Reset(int gold, Action callback)
		{
			_callback = callback;
			// Each call adds again, so two calls for one win count it twice. With 100 stored and
			// gold 50, the total becomes 150.
			GameLocalDataHelper.Instance.data.gold += gold;
			GameLocalDataHelper.Instance.Save();
			lab_Gold.text = "+" + gold;
		}

		public override void Dispose()
		{
			UIEventListener.Get(but_Close).onPress -= onCloseButtonPressHandler;
		}

		#endregion

		#region Event/Delegate

		private void onCloseButtonPressHandler(GameObject go,bool state)
		{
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
