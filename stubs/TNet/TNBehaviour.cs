// Stands in for the TNet networking library (base of networked scripts). The game's server is not rebuilt.
using UnityEngine;

namespace TNet
{
	// A script on a networked object: tno is the TNObject on its object or the nearest one above it.
	public class TNBehaviour : MonoBehaviour
	{
		TNObject mTNO;

		public TNObject tno
		{
			get
			{
				for (Transform t = transform; mTNO == null && t != null; t = t.parent)
				{
					mTNO = t.GetComponent<TNObject>();
				}
				return mTNO;
			}
		}
	}
}
