/*
 * Ties the lobby screen to one TNetLobbyManager: Reset(lobby) subscribes to its alert and destroy
 * events, and Dispose removes those handlers from the same stored lobby.
 */
using UnityEngine;
using ELROREL.Core;
using Assets.Game.Scripts.TNetGame;

namespace Assets.Game.Scripts.UI.TNetGame
{
    /// <summary>
    /// The lobby screen: shows the lobby's alerts and closes when the lobby goes.
    /// </summary>
    [AddComponentMenu("Game/UI/TNetGame/UITNetLobby")]
    public class UITNetLobby : UIBase
    {
        private TNetLobbyManager _lobby;

        public override void Init()
        {
        }

        public override void Reset()
        {
        }

        /// <summary>
        /// The override Reset is empty, so this overload must be called for alerts to show and for
        /// the screen to close along with the lobby.
        /// </summary>
        public void Reset(TNetLobbyManager lobby)
        {
            _lobby = lobby;
            lobby.onAlert += onAlertHandler;
            lobby.onDestroy += onDestroyHandler;
        }

        public override void Dispose()
        {
            // Null when Reset(lobby) never ran.
            if (_lobby != null)
            {
                _lobby.onAlert -= onAlertHandler;
                _lobby.onDestroy -= onDestroyHandler;
            }
        }

        private void onAlertHandler(string msg)
        {
            Global.GetUIManager.Alert().Show(msg);
        }

        private void onDestroyHandler()
        {
            Global.GetUIManager.CloseUIAndClearUIBuffer(myGameObject);
        }
    }
}
