/*
 * Binds the match screen to one TNetGameManager. Reset(game) subscribes to its alert, destroy and
 * countdown events and fills the label at once, and Dispose unsubscribes from that same stored
 * manager. Alerts go to the shared alert popup, the manager's destroy closes this screen, and each
 * countdown update rewrites the label.
 */
using UnityEngine;
using ELROREL.Core;
using Assets.Game.Scripts.TNetGame;
using Assets.Game.Scripts.TNetGame.Game.Player;

namespace Assets.Game.Scripts.UI.TNetGame
{
    /// <summary>
    /// The match screen: shows the countdown and the match's alerts, and closes when the match
    /// goes.
    /// </summary>
    [AddComponentMenu("Game/UI/TNetGame/UITNetGame")]
    public class UITNetGame : UIBase
    {
        public UILabel lab_Countdown;

        private TNetGameManager _game;

        public override void Init()
        {
        }

        public override void Reset()
        {
        }

        /// <summary>
        /// The parameterless Reset does nothing, so this overload is what connects the screen to a
        /// match.
        /// </summary>
        public void Reset(TNetGameManager game)
        {
            _game = game;
            game.onAlert += onAlertHandler;
            game.onDestroy += onDestroyHandler;
            game.onUpdateCountdown += onUpdateCountdownHandler;
            // Shows the current value before the first countdown event arrives.
            onUpdateCountdownHandler(game.countdown);
        }

        public override void Dispose()
        {
            // Null when Reset(game) never ran, so nothing was subscribed.
            if (_game != null)
            {
                _game.onAlert -= onAlertHandler;
                _game.onDestroy -= onDestroyHandler;
                _game.onUpdateCountdown -= onUpdateCountdownHandler;
            }
        }

        /// <summary>
        /// Highest score first.
        /// </summary>
        public static int CompareTNetPlayerByScore(TNetPlayer a, TNetPlayer b)
        {
            // Reversed operands sort descending: with scores 5 for a and 9 for b, 9.CompareTo(5)
            // is positive, so b comes first.
            return b.score.CompareTo(a.score);
        }

        private void onAlertHandler(string msg)
        {
            Global.GetUIManager.Alert().Show(msg);
        }

        private void onDestroyHandler()
        {
            Global.GetUIManager.CloseUIAndClearUIBuffer(myGameObject);
        }

        private void onUpdateCountdownHandler(int countdown)
        {
            lab_Countdown.text = countdown.ToString();
        }
    }
}
