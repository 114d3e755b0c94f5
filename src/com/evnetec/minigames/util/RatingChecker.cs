/*
 * Decides when to ask the player to rate the game, reading the GameController's Persistence. Check
 * applies one of two rules: outside the game it asks every CheckEachPlays plays, and in game once
 * the selected world index reaches CheckAfterWorldIndex. Both rules stop once Rated is set, and
 * either dialog answer sets it.
 */
using com.evnetec.minigames.core;
using com.evnetec.minigames.gui.dialog;
using UnityEngine;

namespace com.evnetec.minigames.util
{
    public class RatingChecker : MonoBehaviour
    {
        public int CheckEachPlays = 5;
        public int CheckAfterWorldIndex;
        public string MarketURLPrefix;

        private bool InitialCheck(Persistence persistence)
        {
            // With CheckEachPlays at 5, play counts 0, 5 and 10 qualify; a value of 0 makes the
            // modulo throw.
            return !persistence.Rated && persistence.PlayCount%CheckEachPlays == 0;
        }

        private bool InGameCheck(Persistence persistence, int selectedWorldIndex)
        {
            return !persistence.Rated && selectedWorldIndex >= CheckAfterWorldIndex;
        }

        private void ShowConfirmation()
        {
            Singleton<GameController>.Instance.DialogManager.ShowConfirmation(DialogType.Info, "do you want to rate this game?", () =>
                {
                    // MarketURLPrefix is a format string whose {0} receives the bundle identifier.
                    Application.OpenURL(string.Format(MarketURLPrefix, CurrentBundleVersion.Identifier));
                    Singleton<GameController>.Instance.Persistence.Rated = true;
                }, () =>
                {
                    Singleton<GameController>.Instance.Persistence.Rated = true;
                }, null);
        }

        public bool Check(GameController gameController, bool ingame)
        {
            var result = ingame
                             ? InGameCheck(gameController.Persistence, gameController.SelectedWorldIndex)
                             : InitialCheck(gameController.Persistence);
            if (result)
            {
                ShowConfirmation();
            }

            return result;
        }
    }
}
