using UnityEngine;

namespace Assets.Game.Scripts.Map
{
    /// <summary>
    /// A map trigger (such as a boundary) that plays its effect where a car touches it.
    /// </summary>
    [AddComponentMenu("Game/Map/TriggerCollision")]
    public class TriggerCollision : MonoBehaviour
    {
        public GameObject effect;

        public void CreateEffect(ExtensionMonoBehaviour controller)
        {
            Instantiate(effect, controller.myTransform.position, Quaternion.identity);
        }
    }
}
