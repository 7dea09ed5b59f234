/*
 * Represents one gold pack in the shop: releasing it sends its inspector-set productID to the
 * parent UIShop's Buy, which handles the payment and the reward.
 */
using UnityEngine;
using System;

namespace Assets.Game.Scripts.UI
{
	[AddComponentMenu("Game/UI/UIShopGold")]
	public class UIShopGold : UIBase 
	{
		#region Attributes
		
		public UIShop shop;
		public string productID;
		public UILabel lab_Title;
		public UILabel lab_Price;
		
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
			
		}
		
		public override void Dispose()
		{
			UIEventListener.Get(myGameObject).onPress -= onPressHandler;
		}
		
		#endregion
		
		#region Event/Delegate
		
		/// <summary>
		/// Nothing is checked here, so the same pack can be bought again on every release.
		/// </summary>
		private void onPressHandler(GameObject go,bool state)
		{
			if(!state)
			{
				shop.Buy(productID);
			}
		}
		
		#endregion
	}
}
