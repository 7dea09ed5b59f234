/*
 * Provides one TimerManager, advanced each frame by unscaled delta time, so its timers keep
 * running when Time.timeScale is 0. The component is added to Global.ManagerObject on first access
 * of Instance. OnDestroy clears the static reference and all timers, so a later access creates a
 * fresh component with no timers.
 */
namespace ELROREL.Core.Manager
{
    using UnityEngine;

    public class TimeManager : MonoBehaviour
    {
        private static TimeManager _instance = null;

        public TimerManager timerManager = null;

        public static TimeManager Instance
        {
            get
            {
                Regist();
                return _instance;
            }
        }

        /// <summary>
        /// The component is created on Global.ManagerObject the first time it is needed.
        /// </summary>
        public static void Regist()
        {
            if (_instance == null)
            {
                _instance = Global.ManagerObject.AddComponent<TimeManager>();
            }
        }

        void Awake()
        {
            this.timerManager = new TimerManager();
        }

        void Update()
        {
            this.timerManager.Update(Time.unscaledDeltaTime);
        }

        void OnDestroy()
        {
            _instance = null;
            this.timerManager.RemoveAll();
        }
    }
}
