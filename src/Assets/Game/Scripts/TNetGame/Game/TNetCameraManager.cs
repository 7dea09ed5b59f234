/*
 * Moves myTransform each physics step toward a point above and behind the target, easing both
 * position and a fixed downward tilt. It also shakes mainCamera on request. SetTarget jumps
 * straight to that pose so following starts without a long glide. Both paths clamp the height to
 * cameraFollowHeightLimited.
 */
using UnityEngine;
using DG.Tweening;

namespace Assets.Game.Scripts.TNetGame.Game
{
    [AddComponentMenu("Game/TNetGame/Game/TNetCameraManager")]
    public class TNetCameraManager : ExtensionMonoBehaviour
    {
        public const float SMOOTH = 5f;

        public Transform mainCamera;

        public float cameraFollowHeightLimited;

        [HideInInspector]
        public Transform target;

        private Quaternion _fixedQuaternion;

        private Vector3 _targetPosition;

        private float _delta;

        public readonly Vector3 OffsetPosition = new Vector3(0, 25, -15);

        public readonly Vector3 FixedAngle = new Vector3(60, 0, 0);

        protected void Awake()
        {
            _fixedQuaternion = Quaternion.Euler(FixedAngle);
        }

        protected void FixedUpdate()
        {
            followTarget();
        }

        private void followTarget()
        {
            if(target != null)
            {
                // With the offset of 25 up and 15 back, a target at y 0 gives y 25; a limit of 30
                // raises that to 30.
                _targetPosition = target.position + OffsetPosition;
                if(_targetPosition.y < cameraFollowHeightLimited)
                {
                    _targetPosition.y = cameraFollowHeightLimited;
                }

                // Time.deltaTime inside FixedUpdate is the fixed step. A 0.02 s step gives 0.1, so
                // the transform covers a tenth of the remaining distance each step.
                _delta = Time.deltaTime * SMOOTH;
                myTransform.position = Vector3.Lerp(myTransform.position, _targetPosition, _delta);
                myTransform.rotation = Quaternion.Lerp(myTransform.rotation, _fixedQuaternion, _delta);
            }
        }

        public void SetTarget(Transform target)
        {
            this.target = target;
            if (target != null)
            {
                _targetPosition = target.position + OffsetPosition;
                if (_targetPosition.y < cameraFollowHeightLimited)
                {
                    _targetPosition.y = cameraFollowHeightLimited;
                }

                myTransform.position = _targetPosition;
                myTransform.rotation = _fixedQuaternion;
            }
        }

        public void Shake(float duration = 0.6f)
        {
            // Skips while the camera is already tweening so shakes don't stack. When the shake
            // ends, the camera is put back at its parent's origin.
            if(!DOTween.IsTweening(mainCamera))
            {
                mainCamera.DOShakePosition(duration, 1, 10, 90).OnComplete(()=>{
                    mainCamera.localPosition = Vector3.zero;
                });
            }
        }
    }
}
