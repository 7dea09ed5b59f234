/*
 * A base component that fetches its own GameObject and Transform on first use and keeps them in
 * fields, so later reads skip the engine property calls.
 */
using UnityEngine;
namespace ELROREL.UI {
	/// <summary>
	/// 基础组件，缓存自身的GameObject和Transform
	/// </summary>
	public class MyBaseObject : MonoBehaviour {
		private GameObject _myGameObject;
		
		private Transform _myTransform;
		
		public GameObject myGameObject 
		{ 
			get 
			{
				if (_myGameObject == null) 
				{
					_myGameObject = gameObject;
				}
				return _myGameObject;
			}
		}
		
		public Transform myTransform 
		{ 
			get 
			{
				if (_myTransform == null) 
				{
					_myTransform = transform;
				}
				return _myTransform;
			}
		}
	}
}
