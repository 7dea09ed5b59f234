// Stands in for the platform store (in-app purchases). No payment can be made here: every purchase
// comes back unpaid unless a test sets the store to pay.
using System;
using UnityEngine;

namespace Assets.Game.Scripts.Platform
{
    public class StoreHelper
    {
        private static StoreHelper _instance;

        public static StoreHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new StoreHelper();
                }
                return _instance;
            }
        }

        private bool _pays;

        /// <summary>
        /// Test only: purchases come back paid from now on.
        /// </summary>
        public void SetPaying(bool pays)
        {
            _pays = pays;
        }

        /// <summary>
        /// Answers whether the product was paid for.
        /// </summary>
        public void Buy(string productID, Action<bool> callback)
        {
            Debug.Log("Store: buy " + productID + (_pays ? ": paid" : ": not paid"));
            callback(_pays);
        }

        public void Restore()
        {
            Debug.Log("Store: no purchases to restore");
        }
    }
}
