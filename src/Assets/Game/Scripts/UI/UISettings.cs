/*
 * Runs the settings panel, which shows one of three containers at a time: settings, help or about.
 * Each toggle flips a field on GameLocalDataHelper's data, applies any engine effect (audio volume
 * or quality level) and redraws its button sprite. These changes stay in memory and are saved only
 * when the panel is closed from the settings container. Choosing a language writes code 1 or 2 and
 * calls Reset, which relabels every text through LanguageHelper and picks the help text for that
 * code.
 */
using UnityEngine;
using System;
using ELROREL.Core;
using Assets.Game.Scripts.Data;
using Assets.Game.Scripts.Model;
using Assets.Game.Scripts.GameMode;
using Assets.Game.Scripts.Platform;

namespace Assets.Game.Scripts.UI
{
	[AddComponentMenu("Game/UI/UISettings")]
	public class UISettings : UIBase 
	{
		#region Attributes
		
		public GameObject but_Close;
		public GameObject but_Sound;
		public GameObject but_Help;
		public GameObject but_Shadow;
		public GameObject but_Control;
		public GameObject but_About;
		public GameObject but_GiftCode;
		
		public UILabel lab_Sound;
		public UILabel lab_Help;
		public UILabel lab_Shadow;
		public UILabel lab_Control;
		public UILabel lab_About;
		public UILabel lab_GiftCode;
		public UILabel lab_Language;
		public UILabel lab_PopList;
		public UILabel lab_Help_Description;
		
		public UIButton uibut_Sound;
		public UIButton uibut_Shadow;
		public UIButton uibut_Control;
		
		public UIPopupList pop_Language;
		
		public GameObject con_Settings;
		public GameObject con_Help;
		public GameObject con_About;

		public TextAsset text_Help_CN;
		public TextAsset text_Help_EN;

		#endregion
		
		#region Init
		
		public override void Init()
		{
			UIEventListener.Get(but_Close).onPress += onCloseButtonPressHandler;
			UIEventListener.Get(but_Sound).onPress += onSoundButtonPressHandler;
			UIEventListener.Get(but_Help).onPress += onHelpButtonPressHandler;
			UIEventListener.Get(but_Shadow).onPress += onShadowButtonPressHandler;
			UIEventListener.Get(but_Control).onPress += onControlButtonPressHandler;
			UIEventListener.Get(but_About).onPress += onAboutButtonPressHandler;
			UIEventListener.Get(but_GiftCode).onPress += onGiftCodeButtonPressHandler;

			pop_Language.onChange.Add(new EventDelegate(onLanguagePopupListChangeHandler));

		}
		
		#endregion
		
		#region Method
		
		public override void Reset()
		{
			lab_Sound.text = LanguageHelper.Instance.GetString("SOUND");
			lab_Help.text = LanguageHelper.Instance.GetString("HELP");
			lab_Shadow.text = LanguageHelper.Instance.GetString("SHADOW");
			lab_Control.text = LanguageHelper.Instance.GetString("CONTROL");
			lab_About.text = LanguageHelper.Instance.GetString("ABOUT");
			lab_GiftCode.text = LanguageHelper.Instance.GetString("GIFT CODE");
			lab_Language.text = LanguageHelper.Instance.GetString("LANGUAGE");
			// Language code 2 selects the Chinese name and help text; any other value falls back
			// to English.
			lab_PopList.text = GameLocalDataHelper.Instance.data.language==2?"中文":"ENGLISH";
			lab_Help_Description.text = GameLocalDataHelper.Instance.data.language==2?text_Help_CN.text:text_Help_EN.text;

			// The popup is set to the label's text so its value matches one of the two cases in
			// onLanguagePopupListChangeHandler.
			pop_Language.value = lab_PopList.text;

			con_Settings.SetActive(true);
			con_Help.SetActive(false);
			con_About.SetActive(false);

			// The shadow toggle works by stepping the quality level, so the button is disabled
			// unless exactly two quality levels exist.
			if(QualitySettings.names.Length != 2)
			{
				uibut_Shadow.isEnabled = false;
			}

			setSoundButton();
			setShadowButton();
			setControlButton();
		}
		
		public override void Dispose()
		{
			UIEventListener.Get(but_Close).onPress -= onCloseButtonPressHandler;
			UIEventListener.Get(but_Sound).onPress -= onSoundButtonPressHandler;
			UIEventListener.Get(but_Help).onPress -= onHelpButtonPressHandler;
			UIEventListener.Get(but_Shadow).onPress -= onShadowButtonPressHandler;
			UIEventListener.Get(but_About).onPress -= onAboutButtonPressHandler;
			UIEventListener.Get(but_Control).onPress -= onControlButtonPressHandler;
			UIEventListener.Get(but_GiftCode).onPress -= onGiftCodeButtonPressHandler;

			pop_Language.onChange.Clear();
		}

		/// <summary>
		/// The sprite follows the saved flag rather than AudioListener.volume, so it shows the
		/// stored choice.
		/// </summary>
		private void setSoundButton()
		{
			if(GameLocalDataHelper.Instance.data.isEnableListener)
			{
				uibut_Sound.normalSprite = "but_sound_open";
			}
			else
			{
				uibut_Sound.normalSprite = "but_sound_close";
			}
		}

		private void setShadowButton()
		{
			if(GameLocalDataHelper.Instance.data.isEnableShadow)
			{
				uibut_Shadow.normalSprite = "but_shadow_open";
			}
			else
			{
				uibut_Shadow.normalSprite = "but_shadow_close";
			}
		}

		private void setControlButton()
		{
			if(GameLocalDataHelper.Instance.data.controlMode == 0)
			{
				uibut_Control.normalSprite = "but_control_0";
			}
			else
			{
				uibut_Control.normalSprite = "but_control_1";
			}
		}
		
		#endregion
		
		#region Event/Delegate
		
		/// <summary>
		/// Works as a back button: from help or about it returns to the settings container, and
		/// only from the settings container does it save and go back to the start screen.
		/// </summary>
		private void onCloseButtonPressHandler(GameObject go,bool state)
		{
			if(!state)
			{
				if(con_Settings.activeSelf)
				{
					GameLocalDataHelper.Instance.Save();
					Global.GetUIManager.CloseUI(myGameObject);
					Global.GetUIManager.OpenUI("UIStart").GetComponent<UIStart>().Reset();
				}
				else
				{
					con_Settings.SetActive(true);
					con_Help.SetActive(false);
					con_About.SetActive(false);
				}
			}
		}
		
		private void onSoundButtonPressHandler(GameObject go,bool state)
		{
			if(!state)
			{
				// The flag is flipped first and the volume follows it: enabled gives full volume
				// 1, disabled mutes with 0.
				GameLocalDataHelper.Instance.data.isEnableListener = !GameLocalDataHelper.Instance.data.isEnableListener;
				if(GameLocalDataHelper.Instance.data.isEnableListener)
				{
					AudioListener.volume = 1;
				}
				else
				{
					AudioListener.volume = 0;
				}
				setSoundButton();
			}
		}
		
		private void onHelpButtonPressHandler(GameObject go,bool state)
		{
			if(!state)
			{
				con_Settings.SetActive(false);
				con_Help.SetActive(true);
				con_About.SetActive(false);
			}
		}
		
		private void onShadowButtonPressHandler(GameObject go,bool state)
		{
			if(!state)
			{
				// With exactly two levels, enabling moves up one level and disabling moves down
				// one. With any other count, the flag is left unchanged and only the sprite is
				// redrawn.
				if(QualitySettings.names.Length == 2)
				{
					GameLocalDataHelper.Instance.data.isEnableShadow = !GameLocalDataHelper.Instance.data.isEnableShadow;

					if(GameLocalDataHelper.Instance.data.isEnableShadow)
					{
						QualitySettings.IncreaseLevel();
					}
					else
					{
						QualitySettings.DecreaseLevel();
					}
				}
				setShadowButton();
			}
		}
		
		private void onControlButtonPressHandler(GameObject go,bool state)
		{
			if(!state)
			{
				// Only modes 0 and 1 are produced, and any other stored value becomes 0 on the
				// first press.
				GameLocalDataHelper.Instance.data.controlMode = GameLocalDataHelper.Instance.data.controlMode == 0? 1 : 0;
				setControlButton();
			}
		}
		
		private void onAboutButtonPressHandler(GameObject go,bool state)
		{
			if(!state)
			{
				con_Settings.SetActive(false);
				con_Help.SetActive(false);
				con_About.SetActive(true);
			}
		}
		
		private void onGiftCodeButtonPressHandler(GameObject go,bool state)
		{
			if(!state)
			{
				Global.GetUIManager.OpenUI<UIGiftCode>("UIGiftCode").Reset();
			}
		}

		/// <summary>
		/// Values other than the two listed leave the language unchanged, but Reset still runs and
		/// relabels everything.
		/// </summary>
		private void onLanguagePopupListChangeHandler()
		{
			switch(pop_Language.value)
			{
			case "ENGLISH":
				GameLocalDataHelper.Instance.data.language = 1;
				break;
			case "中文":
				GameLocalDataHelper.Instance.data.language = 2;
				break;
			}
			Reset();
		}

		#endregion
	}
}
