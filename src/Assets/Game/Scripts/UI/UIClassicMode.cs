/*
 * The classic mode screen: Init hooks the close button on wake, Reset sets the translated title,
 * and Dispose unhooks the button. Releasing close hides this screen and opens the start screen.
 */
using UnityEngine;
using ELROREL.Core;
using Assets.Game.Scripts.Data;

namespace Assets.Game.Scripts.UI
{
	/// <summary>
	/// The classic (single-player) mode screen; close returns to the start menu.
	/// </summary>
	[AddComponentMenu("Game/UI/UIClassicMode")]
	public class UIClassicMode : UIBase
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
			lab_Title.text = LanguageHelper.Instance.GetString("CLASSIC");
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
				// OpenUI may return a hidden UIStart kept from before, so Reset refills it in
				// either case.
				Global.GetUIManager.OpenUI("UIStart").GetComponent<UIStart>().Reset();
			}
		}

		#endregion
	}
}
