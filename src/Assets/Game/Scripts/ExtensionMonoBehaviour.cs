/*
 * Caches the Rigidbody lookup for subclasses, so only the first successful read calls
 * GetComponent.
 */
using UnityEngine;
using ELROREL.UI;

namespace Assets.Game.Scripts
{
    /// <summary>
    /// MyBaseObject with a cached Rigidbody.
    /// </summary>
    public class ExtensionMonoBehaviour : MyBaseObject
    {
        private Rigidbody _myRigidbody;

        public Rigidbody myRigidbody
        {
            get
            {
                // Unity's null check is also true for a destroyed Rigidbody, and with none
                // attached every read looks again.
                if (_myRigidbody == null)
                {
                    _myRigidbody = GetComponent<Rigidbody>();
                }
                return _myRigidbody;
            }
        }
    }
}
