namespace Assets.Game.Scripts.UI
{
	/// <summary>
	/// The shop tab to open.
	/// </summary>
	public enum UIShopOpenType
	{
		Gold,
		Car
	}
}
