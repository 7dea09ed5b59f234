/*
 * Destroys its GameObject time seconds after Awake, so changing time after Awake has no effect.
 */
using UnityEngine;

namespace ELROREL.Component
{
    /// <summary>
    /// 生命周期计时器
    /// </summary>
    [AddComponentMenu("ELROREL/Component/LifeTimer")]
    public class LifeTimer : MonoBehaviour
    {
        public float time;

        void Awake()
        {
            Destroy(this.gameObject, time);
        }
    }
}
