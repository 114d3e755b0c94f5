/*
 * HUD for the classic level, showing the level title and the move counter as "played/" next to the
 * target count.
 */
using com.evnetec.minigames.core;
using UnityEngine;

namespace com.evnetec.blocks.level.classic {
    public class ClassicView : AbstractLevelView {
        public ClassicLevel Level;
        public UILabel PlayerMovementsLabel;
        public UILabel LevelMovementsLabel;

        /// <summary>
        /// Starts at -1, which no real move count can equal, so the first Update always writes the
        /// label.
        /// </summary>
        private int _playerMovements = -1;

        /// <summary>
        /// Polls the level every frame and touches the label only when the count changes. With "4/"
        /// here and "7" in the other label, the HUD reads 4/7.
        /// </summary>
        private void Update() {
            int newMovements = Level.PlayerMovements;
            if (_playerMovements == newMovements) {
                return;
            }
            _playerMovements = newMovements;
            PlayerMovementsLabel.text = newMovements + "/";
        }

        /// <summary>
        /// Set once at start, since the title and the target count do not change during the level.
        /// </summary>
        protected override void OnLevelStart() {
            LevelTitleLabel.text = GameController.LevelTitle;
            LevelMovementsLabel.text = Level.LevelMovements.ToString();
        }
    }
}
