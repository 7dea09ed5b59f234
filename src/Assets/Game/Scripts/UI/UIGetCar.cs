/*
 * Announces a car just obtained. Show calls Reset for the translated title, then looks up the
 * car's English name in the language table for the name label. Releasing the close button only
 * hides the screen.
 */
using UnityEngine;
using ELROREL.Core;
using Assets.Game.Scripts.Data;
using Assets.Game.Scripts.Model;

namespace Assets.Game.Scripts.UI
{
	/// <summary>
	/// Announces a car just obtained; close hides it.
	/// </summary>
	[AddComponentMenu("Game/UI/UIGetCar")]
	public class UIGetCar : UIBase
	{
		#region Attributes

		public UILabel lab_Title;
		public UILabel lab_CarName;
		public GameObject but_Close;

		#endregion

		#region Method

		public override void Init()
		{
			UIEventListener.Get(but_Close).onPress += onCloseButtonPressHandler;
		}

		public override void Reset()
		{
			lab_Title.text = LanguageHelper.Instance.GetString("NEW CAR");
		}

		public void Show(CarModel car)
		{
			Reset();
			// car.name_EN is used as the lookup key, so the label shows the translation of that
			// English name.
			lab_CarName.text = LanguageHelper.Instance.GetString(car.name_EN);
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
			}
		}

		#endregion
	}
}
