using UnityEngine;
using TNet;

namespace Assets.Game.Scripts.TNetGame.Game.Player
{
    /// <summary>
    /// The networked car: its score and its boundary and ground state. The owner's copy writes the
    /// state and tells the other copies.
    /// </summary>
    [AddComponentMenu("Game/TNetGame/Game/Player/TNetPlayer")]
    [RequireComponent(typeof(TNObject))]
    [RequireComponent(typeof(Rigidbody))]
    public class TNetPlayer : TNBehaviour
    {
        public ExtensionMonoBehaviour controller;

        public int score;

        public bool isOutTheBoundary;

        public bool isOnTheGround;

        protected void Awake()
        {
            if (controller == null)
            {
                controller = gameObject.AddComponent<ExtensionMonoBehaviour>();
            }
            TNetGameManager.AddPlayer(this);
        }

        /// <summary>
        /// Ownership is known only after creation, so the camera takes the local car here.
        /// </summary>
        protected void Start()
        {
            if (IsMine())
            {
                TNetGameManager.GetInstance().cameraManager.SetTarget(controller.myTransform);
            }
        }

        protected void OnDestroy()
        {
            TNetGameManager.RemovePlayer(this);
        }

        public bool IsMine()
        {
            return tno.isMine;
        }

        /// <summary>
        /// Applies locally first, then tells the other copies.
        /// </summary>
        public void SetIsOnTheGround(bool isOnTheGround)
        {
            RFC_SetIsOnTheGround(isOnTheGround);
            tno.Send("RFC_SetIsOnTheGround", Target.Others, isOnTheGround);
        }

        [RFC]
        public void RFC_SetIsOnTheGround(bool isOnTheGround)
        {
            this.isOnTheGround = isOnTheGround;
        }
    }
}
