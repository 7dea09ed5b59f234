/*
 * Fills the result screen from the ranking that TNetGameManager keeps in static fields, and
 * subscribes to the current manager's alert and destroy events, which Dispose removes again.
 * Unlike the other match screens, it gets the manager from TNetGameManager.GetInstance in the
 * parameterless Reset, so no extra call is needed after opening.
 */
using UnityEngine;
using ELROREL.Core;
using Assets.Game.Scripts.TNetGame;

namespace Assets.Game.Scripts.UI.TNetGame
{
    /// <summary>
    /// The end of a match: shows the saved ranking, the own place and the team scores; takes the
    /// match's alerts and closes when the match goes.
    /// </summary>
    [AddComponentMenu("Game/UI/TNetGame/UITNetTimeOver")]
    public class UITNetTimeOver : UIBase
    {
        public UILabel lab_Ranking;

        public UILabel lab_Self;

        public UILabel lab_TeamRedScore;

        public UILabel lab_TeamBlueScore;

        private TNetGameManager _game;

        public override void Init()
        {
        }

        public override void Reset()
        {
            _game = TNetGameManager.GetInstance();
            _game.onAlert += onAlertHandler;
            _game.onDestroy += onDestroyHandler;

            var ranking = string.Empty;
            // Nicknames and Scores are read by the same index: names A and B with scores 7 and 3
            // give the lines "1. A 7" and "2. B 3".
            for (int i = 0; i < TNetGameManager.Nicknames.Length; i++)
            {
                ranking += (i + 1) + ". " + TNetGameManager.Nicknames[i] + " " + TNetGameManager.Scores[i] + "\n";
            }
            lab_Ranking.text = ranking;
            // SelfIndex counts from zero, so 0 shows as No.1.
            lab_Self.text = "No." + (TNetGameManager.SelfIndex + 1);
            lab_TeamRedScore.text = TNetGameManager.TeamRedScore.ToString();
            lab_TeamBlueScore.text = TNetGameManager.TeamBlueScore.ToString();
        }

        public override void Dispose()
        {
            if (_game != null)
            {
                _game.onAlert -= onAlertHandler;
                _game.onDestroy -= onDestroyHandler;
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
