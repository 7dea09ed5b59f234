/*
 * A gift code screen that shows a translated title. Its only input is the close button, and
 * releasing it hides the screen; the handler is hooked on wake and unhooked on destroy.
 */
using UnityEngine;
using ELROREL.Core;
using Assets.Game.Scripts.Data;

namespace Assets.Game.Scripts.UI
{
	/// <summary>
	/// The gift code box over the settings screen; close hides it.
	/// </summary>
	[AddComponentMenu("Game/UI/UIGiftCode")]
	public class UIGiftCode : UIBase
	{
		#region Attributes

		public UILabel lab_Title;
		public GameObject but_Close;

		#endregion

		#region Method

		public override void Init()
		{
			UIEventListener.Get(but_Close).onPress += onCloseButtonPressHandler;
		}

		public override void Reset()
		{
			lab_Title.text = LanguageHelper.Instance.GetString("GIFT CODE");
		}

		public override void Dispose()
		{
			UIEventListener.Get(but_Close).onPress -= onCloseButtonPressHandler;
		}

		#endregion

		#region Event/Delegate

		private void onCloseButtonPressHandler(GameObject go,bool state)
		{
			// Only the release (state false) closes the screen, not the press.
			if(!state)
			{
				Global.GetUIManager.CloseUI(myGameObject);
			}
		}

		#endregion
	}
}
