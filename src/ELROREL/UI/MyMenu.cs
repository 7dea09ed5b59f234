/*
 * A popup menu: ClickItem hands the clicked item to onClickItem, if one is set, and then hides the
 * menu even when none is set.
 */
using UnityEngine;
namespace ELROREL.UI {
	/// <summary>
	/// 弹出菜单界面，列表按钮(MyMenuItem)点击后交给onClickItem并关闭菜单
	/// </summary>
	[AddComponentMenu("ELROREL/UI/MyMenu")]
	public class MyMenu : MyBaseObject {
		public System.Action<MyMenuItem> onClickItem;
		
		public void ClickItem(MyMenuItem item) 
		{
			if (onClickItem != null) 
			{
				onClickItem(item);
			}
			myGameObject.SetActive(false);
		}
	}
}
