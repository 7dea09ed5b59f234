/*
 * Shows one shop car entry for the id set in the inspector. Once that id is in ownedCarIDs, its
 * button is disabled and the owned marker shown; on release it asks the parent UIShop to buy the
 * car's productID.
 */
using UnityEngine;
using System;
using Assets.Game.Scripts.Data;
using ELROREL.Core;
using Assets.Game.Scripts.Platform;
using Assets.Game.Scripts.Model;

namespace Assets.Game.Scripts.UI
{
	[AddComponentMenu("Game/UI/UIShopCar")]
	public class UIShopCar : UIBase
	{
		#region Attributes
		
		public UIShop shop;
		public int id;
		public UILabel lab_Title;
		public UILabel lab_Price;
		public UILabel lab_Get;
		public GameObject gam_Get;
		
		public UIButton myUIButton;
		
		#endregion
		
		#region Init
		
		public override void Init()
		{
			UIEventListener.Get(myGameObject).onPress += onPressHandler;
		}
		
		#endregion
		
		#region Method
		
		public override void Reset()
		{
			lab_Get.text = LanguageHelper.Instance.GetString("GET");
			CarModel carModel = GlobalRes.Instance.GetCarModel(id);
			if(carModel != null)
			{
			}
			
			// The button is enabled only while the car is unowned, and gam_Get is the inverse,
			// visible only when the car is owned.
			myUIButton.isEnabled = !GameLocalDataHelper.Instance.data.ownedCarIDs.Contains(id);
			gam_Get.SetActive(!myUIButton.isEnabled);
		}
		
		public override void Dispose()
		{
			UIEventListener.Get(myGameObject).onPress -= onPressHandler;
		}
		
		#endregion
		
		#region Event/Delegate
		
		private void onPressHandler(GameObject go,bool state)
		{
			if(!state)
			{
				if(GameLocalDataHelper.Instance.data.ownedCarIDs.Contains(id))
				{
					Global.GetUIManager.Alert().Show("You already have this car", null);
				}
				else
				{
					// An id with no car model does nothing on release.
					CarModel carModel = GlobalRes.Instance.GetCarModel(id);
					if(carModel != null)
					{
						shop.Buy(carModel.productID);
					}
				}
			}
		}
		
		#endregion
	}
}
