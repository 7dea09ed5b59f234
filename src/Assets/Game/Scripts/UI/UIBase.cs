using ELROREL.UI;

namespace Assets.Game.Scripts.UI
{
	/// <summary>
	/// A screen or a part of one: Init hooks its handlers when it wakes, Reset fills it, Dispose
	/// unhooks them when it is destroyed.
	/// </summary>
	public abstract class UIBase : MyBaseObject
	{
		public abstract void Init();

		public abstract void Reset();

		public abstract void Dispose();

		protected void Awake()
		{
			Init();
		}

		protected void OnDestroy()
		{
			Dispose();
		}
	}
}
