/*
 * Turns what the car's trigger collider touches into grounded and out-of-bounds state on the
 * TNetPlayer, which it finds through the collider's attached rigidbody. Entering a Boundary-tagged
 * collider plays that collider's effect on every client, but only the owner marks the player as
 * out of bounds. Ground, Player and MapObject contacts set the owner's grounded flag in Enter and
 * Stay and clear it in Exit. A hard landing plays a hit effect and sound locally.
 */
using UnityEngine;
using Assets.Game.Scripts.Map;

namespace Assets.Game.Scripts.TNetGame.Game.Player
{
    [AddComponentMenu("Game/TNetGame/Game/Player/TNetTriggerPoint")]
    [RequireComponent(typeof(Collider))]
    public class TNetTriggerPoint: ExtensionMonoBehaviour
    {
        private TNetPlayer _tnetPlayer;

        public TNetPlayer tnetPlayer
        {
            get {
                // The player is looked up once and then cached. This collider must be attached to
                // a rigidbody that carries a TNetPlayer, or the lookup throws.
                if(_tnetPlayer == null)
                {
                    _tnetPlayer = GetComponent<Collider>().attachedRigidbody.GetComponent<TNetPlayer>();
                }

                return _tnetPlayer;
            }
        }

        protected void OnTriggerEnter(Collider col)
        {
            if (col.CompareTag("Boundary"))
            {
                var tc = col.GetComponent<TriggerCollision>();
                if(tc != null)
                {
                    tc.CreateEffect(tnetPlayer.controller);
                }

                if (tnetPlayer.IsMine())
                {
                    tnetPlayer.isOutTheBoundary = true;
                }
            } else {
                if (!tnetPlayer.isOnTheGround)
                {
                    if(col.CompareTag("Ground") || col.CompareTag("Player") || col.CompareTag("MapObject"))
                    {
                        if (tnetPlayer.IsMine())
                        {
                            tnetPlayer.SetIsOnTheGround(true);
                        }

                        // Plays only when the car falls faster than 4 units per second: a vertical
                        // velocity of -5 triggers it and -3 does not.
                        if(tnetPlayer.controller.myRigidbody.velocity.y < -4)
                        {
                            Instantiate(GlobalRes.Instance.Effect_HitGround, tnetPlayer.controller.myRigidbody.position, Quaternion.identity);
                            ELROREL.Core.Global.GetSoundManager.PlayEF(GlobalRes.Instance.Sound_HitGround, ELROREL.Core.Global.GetRandomPitch(0.2f), 1f);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exit clears the flag when the car leaves one grounding collider, even if it still
        /// touches another. This method sets it again on the next physics step for any grounding
        /// collider still overlapping.
        /// </summary>
        protected void OnTriggerStay(Collider col)
        {
            if (tnetPlayer.IsMine())
            {
                if (!tnetPlayer.isOnTheGround)
                {
                    if (col.CompareTag("Ground") || col.CompareTag("Player") || col.CompareTag("MapObject"))
                    {
                        tnetPlayer.SetIsOnTheGround(true);
                    }
                }
            }
        }

        protected void OnTriggerExit(Collider col)
        {
            if (tnetPlayer.IsMine())
            {
                if (tnetPlayer.isOnTheGround)
                {
                    if (col.CompareTag("Ground") || col.CompareTag("Player") || col.CompareTag("MapObject"))
                    {
                        tnetPlayer.SetIsOnTheGround(false);
                    }
                }
            }
        }
    }
}
