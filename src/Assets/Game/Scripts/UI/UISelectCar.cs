/*
 * Runs the car-selection screen. Reset reads the saved profile through GameLocalDataHelper, builds
 * a fresh ScrollView3D from its prefab, and refreshes the name, star, lock and exchange widgets
 * each time the scroll view reports a new selection. The browsed car is kept in
 * _currentSelectCarID and is written to the profile only when Select is released. Exchange spends
 * debris to add a car to ownedCarIDs, saves, and rebuilds the screen; UIShop.onProcessPurchase
 * rebuilds it too. Init and Dispose add and remove the same handlers in pairs.
 */
using UnityEngine;
using System;
using ELROREL.Core;
using Assets.Game.Scripts.Data;
using Assets.Game.Scripts.GameMode;
using Assets.Game.Scripts.Model;
using DG.Tweening;

namespace Assets.Game.Scripts.UI
{
	[AddComponentMenu("Game/UI/UISelectCar")]
	public class UISelectCar : UIBase
	{
		#region Attributes
		public GameObject prefab_ScrollView3D;
		private ScrollView3D _scrollView3D;

		public UILabel lab_Gold;
		public UILabel lab_Debris;
		
		public UILabel lab_CarName;
		public UILabel lab_Tips;
		public UILabel lab_Select;
		public UILabel lab_Exchange;
		public GameObject but_Close;
		public GameObject but_CarBox;
		public GameObject but_Select;
		public GameObject but_Exchange;
		public GameObject but_Shop;
		public GameObject spr_Lock;
		public GameObject eff_CarBox;

		public GameObject[] go_StarLevels;
		public GameObject guid_Arrow;

		/// <summary>
		/// Starts as the saved selection and follows each scroll change, so it can differ from the
		/// profile until Select is released.
		/// </summary>
		private int _currentSelectCarID;

		#endregion

		#region Init
		
		public override void Init()
		{
			UIEventListener.Get(but_Close).onPress += onCloseButtonPressHandler;
			UIEventListener.Get(but_CarBox).onPress += onCarBoxButtonPressHandler;
			UIEventListener.Get(but_Select).onPress += onSelectButtonPressHandler;
			UIEventListener.Get(but_Exchange).onPress += onExchangeButtonPressHandler;
			UIEventListener.Get(but_Shop).onPress += onShopButtonPressHandler;
			// The shop event is static, so it keeps a reference to this panel until Dispose
			// removes the handler.
			UIShop.onProcessPurchase += onProcessPurchaseHandler;
		}
		
		#endregion
		
		#region Method
		
		public override void Reset()
		{
			
			_currentSelectCarID = GameLocalDataHelper.Instance.data.selectCarID;

			lab_Gold.text = GameLocalDataHelper.Instance.data.gold.ToString();
			lab_Debris.text = GameLocalDataHelper.Instance.data.debris.ToString();
			
			lab_Select.text = LanguageHelper.Instance.GetString("SELECT");

			// The effect is lit only while saved gold is at least 300; at 299 it stays hidden.
			eff_CarBox.SetActive(GameLocalDataHelper.Instance.data.gold >= 300);

			// The old scroll view is destroyed before a new one is made, so repeated Reset calls
			// after a purchase or exchange do not stack copies.
			destroyScrollView3D();
			_scrollView3D = GameObject.Instantiate(prefab_ScrollView3D).GetComponent<ScrollView3D>();
			_scrollView3D.Reset(_currentSelectCarID);
			_scrollView3D.onChangeSelectIdHandler += onChangeSelectHandler;
			// Called directly, with the car treated as unlocked, so the labels match the stored
			// car without waiting for a scroll event.
			this.onChangeSelectHandler(_currentSelectCarID,true);

			// The total is the scroll view's entry count minus one: for example, 3 owned cars and
			// 9 entries show "3/8".
			lab_Tips.text = GameLocalDataHelper.Instance.data.ownedCarIDs.Count + "/" + (_scrollView3D.Count()-1);

			guid_Arrow.SetActive(GameLocalDataHelper.Instance.data.guid == GameGuideState.ENTER);
		}
		
		public override void Dispose()
		{
			UIEventListener.Get(but_Close).onPress -= onCloseButtonPressHandler;
			UIEventListener.Get(but_CarBox).onPress -= onCarBoxButtonPressHandler;
			UIEventListener.Get(but_Select).onPress -= onSelectButtonPressHandler;
			UIEventListener.Get(but_Exchange).onPress -= onExchangeButtonPressHandler;
			UIEventListener.Get(but_Shop).onPress -= onShopButtonPressHandler;
			UIShop.onProcessPurchase -= onProcessPurchaseHandler;

			destroyScrollView3D();
		}
		
		private void destroyScrollView3D()
		{
			if(_scrollView3D != null)
			{
				Destroy(_scrollView3D.myGameObject);
			}
		}

		/// <summary>
		/// Shows one star object at most. The level is made zero-based, so level 3 lights only
		/// go_StarLevels[2], and level 0 becomes -1, matches no index and hides them all.
		/// </summary>
		private void setShowStarLevel(int starLevel)
		{
			starLevel--;
			for(int i=0;i<go_StarLevels.Length;i++)
			{
				go_StarLevels[i].SetActive(i == starLevel);
			}
		}

		#endregion
		
		#region Event/Delegate
		
		/// <summary>
		/// A null car model falls back to the "RANDOM" label, a "999" exchange price and no stars.
		/// The lock flag decides whether Select or Exchange is offered.
		/// </summary>
		private void onChangeSelectHandler(int selectCarID,bool isUnLock)
		{
			if(selectCarID != _currentSelectCarID)
			{
				_currentSelectCarID = selectCarID;
			}
			
			CarModel carModel = GlobalRes.Instance.GetCarModel(selectCarID);
			if(carModel != null)
			{
				lab_CarName.text = LanguageHelper.Instance.GetString(carModel.name_EN);
				lab_Exchange.text = carModel.debris.ToString();

				setShowStarLevel(carModel.starLevel);
			}
			else
			{
				lab_CarName.text = LanguageHelper.Instance.GetString("RANDOM");
				lab_Exchange.text = "999";
				setShowStarLevel(0);
			}

			lab_CarName.color = isUnLock? Color.white : Color.gray;
			but_Select.SetActive(isUnLock);
			but_Exchange.SetActive(!isUnLock);

			spr_Lock.SetActive(!isUnLock);
		}

		private void onProcessPurchaseHandler()
		{
			Reset();
		}
		
		/// <summary>
		/// Each button handler here acts on release, when state is false.
		/// </summary>
		private void onCloseButtonPressHandler(GameObject go,bool state)
		{
			if(!state)
			{
				Global.GetUIManager.CloseUIAndClearUIBuffer(myGameObject);
				Global.GetUIManager.OpenUI("UIStart").GetComponent<UIStart>().Reset();
			}
		}
		
		private void onCarBoxButtonPressHandler(GameObject go,bool state)
		{
			if(!state)
			{
				Global.GetUIManager.CloseUIAndClearUIBuffer(myGameObject);
				// The callback reopens and resets this screen when the car box finishes, so the
				// way back runs through a fresh Reset.
				Global.GetUIManager.OpenUI("UICarBox").GetComponent<UICarBox>().Reset(()=>{
					Global.GetUIManager.OpenUI("UISelectCar").GetComponent<UISelectCar>().Reset();
				});
			}
		}
		
		private void onSelectButtonPressHandler(GameObject go,bool state)
		{
			if(!state)
			{
				Global.GetUIManager.CloseUIAndClearUIBuffer(myGameObject);

				// Choosing the car that is already saved skips the save and the scene load and
				// just returns to the start screen.
				if(_currentSelectCarID == GameLocalDataHelper.Instance.data.selectCarID)
				{
					Global.GetUIManager.OpenUI("UIStart").GetComponent<UIStart>().Reset();
				}
				else
				{
					GameLocalDataHelper.Instance.data.selectCarID = _currentSelectCarID;
					GameLocalDataHelper.Instance.Save();
				
					BaseGameMode.LoadSceneBySelect(false);
				}
			}
		}
		
		private void onExchangeButtonPressHandler(GameObject go,bool state)
		{
			if(!state)
			{
				// The checks run in order: missing model, already owned, then too little debris.
				// With 50 debris and a cost of 30, 20 remain and the car id is added before
				// saving.
				CarModel carModel = GlobalRes.Instance.GetCarModel(_currentSelectCarID);
				if(carModel == null)
				{
					Global.GetUIManager.Alert().Show(LanguageHelper.Instance.GetString("NOT EXIST"), null);
				}
				else if(GameLocalDataHelper.Instance.data.ownedCarIDs.Contains(carModel.id))
				{
					Global.GetUIManager.Alert().Show(LanguageHelper.Instance.GetString("You already have this car"), null);
				}
				else if(GameLocalDataHelper.Instance.data.debris < carModel.debris)
				{
					Global.GetUIManager.Alert().Show(LanguageHelper.Instance.GetString("NOT ENOUGH DEBRIS"), null);
				}
				else
				{
					GameLocalDataHelper.Instance.data.debris -= carModel.debris;
					GameLocalDataHelper.Instance.data.ownedCarIDs.Add(carModel.id);
					GameLocalDataHelper.Instance.Save();

					Reset();
					Global.GetUIManager.OpenUI<UIGetCar>("UIGetCar").Show(carModel);
				}
			}
		}
		
		private void onShopButtonPressHandler(GameObject go,bool state)
		{
			if(!state)
			{
				Global.GetUIManager.OpenUI<UIShop>("UIShop").SwitchUI(UIShopOpenType.Car);
			}
		}
		
		#endregion
	}
}
