// Stands in for the TNet networking library (its list type, which the game's files use as List<T>).
// The game's server is not rebuilt.
namespace TNet
{
	public class List<T>
	{
		readonly System.Collections.Generic.List<T> mItems = new System.Collections.Generic.List<T>();

		public int Count { get { return mItems.Count; } }

		public T this[int index]
		{
			get { return mItems[index]; }
			set { mItems[index] = value; }
		}

		public void Add (T item) { mItems.Add(item); }

		public bool Remove (T item) { return mItems.Remove(item); }

		public T[] ToArray () { return mItems.ToArray(); }

		public void Sort (System.Comparison<T> comparison) { mItems.Sort(comparison); }
	}
}
