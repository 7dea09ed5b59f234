using UnityEngine;
using System;
using System.Collections.Generic;
using ELROREL.UI;
using Assets.Game.Scripts.Data;
using Assets.Game.Scripts.Model;

namespace Assets.Game.Scripts.UI
{
	/// <summary>
	/// The garage's car carousel: an entry for random (-1), then one for each car of the table.
	/// A drag moves the selection one entry and reports it with whether that car is owned.
	/// </summary>
	[AddComponentMenu("Game/UI/ScrollView3D")]
	public class ScrollView3D : MyBaseObject
	{
		#region Attributes

		public event Action<int,bool> onChangeSelectIdHandler;

		private readonly List<int> _ids = new List<int>();
		private int _index;

		#endregion

		#region Method

		/// <summary>
		/// Rebuilds the entries and selects carID's (random if the table has no such car).
		/// </summary>
		public void Reset(int carID)
		{
			_ids.Clear();
			_ids.Add(-1);
			foreach(CarModel carModel in GlobalRes.Instance.carModels)
			{
				_ids.Add(carModel.id);
			}
			_index = Math.Max(0, _ids.IndexOf(carID));
		}

		public int Count()
		{
			return _ids.Count;
		}

		#endregion

		#region Event/Delegate

		/// <summary>
		/// NGUI's drag message: leftwards selects the next entry, rightwards the previous one; the
		/// ends do not wrap.
		/// </summary>
		void OnDrag(Vector2 delta)
		{
			int index = Math.Min(_ids.Count - 1, Math.Max(0, _index + (delta.x < 0 ? 1 : delta.x > 0 ? -1 : 0)));
			if(index == _index)
			{
				return;
			}
			_index = index;
			int id = _ids[_index];
			if(onChangeSelectIdHandler != null)
			{
				onChangeSelectIdHandler(id, id == -1 || GameLocalDataHelper.Instance.data.ownedCarIDs.Contains(id));
			}
		}

		#endregion
	}
}
