/*
 * Represents one player's room entry on every client and keeps its slot, team color, car choice
 * and ready flag in step across the channel. The owner's copy publishes its data on start and
 * again to each newcomer. Each copy keeps asking the host for its slot. Received values are
 * mirrored into the static My fields on the owner and reported to the room manager.
 */
using UnityEngine;
using System.Collections;
using TNet;
using Assets.Game.Scripts.TNetGame.Enumeration;
using Assets.Game.Scripts.GameMode;

namespace Assets.Game.Scripts.TNetGame.Room
{
    [AddComponentMenu("Game/TNetGame/Room/TNetRoomPlayer")]
    [RequireComponent(typeof(TNObject))]
    public class TNetRoomPlayer : TNBehaviour
    {
        public static TNetRoomPlayer Mine;

        public TNetRoomManager room;

        public byte slot;

        public TNetTeamColor teamColor;

        public bool isReadyToStart;

        public int selectCarID = -1;

        protected void Awake()
        {
            TNetRoomManager.AddRoomPlayer(this);
            TNManager.onPlayerJoin += OnPlayerJoin;
        }

        protected IEnumerator Start()
        {
            while (TNManager.isJoiningChannel)
            {
                yield return null;
            }
            if (tno.isMine)
            {
                Mine = this;
                // Reads the team color kept in the static field, which persists across scene
                // loads.
                teamColor = MyTeamColor;
                selectCarID = MySelectCarID = BaseGameMode.GetSelectCarID();
                SetRoomPlayerData((byte)teamColor, selectCarID, isReadyToStart);
            }

            // 尝试获取分配好的 Slot
            do
            {
                // Asks the host every 0.5 to 1 seconds. The host's copy answers only once it holds
                // a nonzero slot, so 0 means unassigned and the loop keeps asking.
                tno.Send("RFC_GetHostAllocSlot", Target.Host, TNManager.playerID);
                yield return new WaitForSeconds(Random.Range(0.5f, 1f));
            } while (slot == 0);
        }

        protected void OnDestroy()
        {
            TNetRoomManager.RemoveRoomPlayer(this);
            TNManager.onPlayerJoin -= OnPlayerJoin;
            if(room != null)
            {
                room.RoomPlayerLeft(slot);
            }
        }

        protected void OnPlayerJoin(int channelID, Player player)
        {
            if (tno.isMine)
            {
                // SetRoomPlayerData reaches only the players present when it is called, so each
                // newcomer gets the owner's current data here directly.
                tno.Send("RFC_SyncRoomPlayerData", player, (byte)teamColor, selectCarID, isReadyToStart);
            }
        }

        [RFC]
        public void RFC_GetHostAllocSlot(int playerID)
        {
            if (slot != 0)
            {
                // Replies only to the asking player, with the slot this copy holds.
                tno.Send("RFC_SyncSlot", playerID, slot);
            }
        }

        [RFC]
        public void RFC_SyncSlot(byte slot)
        {
            this.slot = slot;
            if (tno.isMine) {
                MySlot = slot;
            }
            if (room != null)
            {
                room.RoomPlayerDataUpdate(this);
            }
        }

        [RFC]
        public void RFC_SyncRoomPlayerData(byte teamColor, int selectCarID, bool isReadyToStart)
        {
            this.teamColor = (TNetTeamColor)teamColor;
            this.selectCarID = selectCarID;
            this.isReadyToStart = isReadyToStart;
            if (tno.isMine)
            {
                MyTeamColor = this.teamColor;
                MySelectCarID = this.selectCarID;
            }
            if (room != null)
            {
                room.RoomPlayerDataUpdate(this);
            }
        }

        /// <summary>
        /// Applies the data locally first, then sends it to the others, so the owner's statics and
        /// room update without a round trip.
        /// </summary>
        public void SetRoomPlayerData(byte teamColor, int selectCarID, bool isReadyToStart)
        {
            RFC_SyncRoomPlayerData(teamColor, selectCarID, isReadyToStart);
            tno.Send("RFC_SyncRoomPlayerData", Target.Others, teamColor, selectCarID, isReadyToStart);
        }

        /// <summary>
        /// These are static, so the owner's car, slot and color survive into the game scene, where
        /// TNetGameManager reads MySlot and MySelectCarID to place and build the car.
        /// </summary>
        public static int MySelectCarID = -1;

        public static byte MySlot;

        public static TNetTeamColor MyTeamColor;
    }
}
