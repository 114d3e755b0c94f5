/*
 * Classic game mode level that counts the player's moves against the level's target count and
 * turns the difference into stars. SetupBoard loads the target and zeroes the counter before the
 * base setup runs. Each board press passes through NewMovement, which counts it. Undo and reset go
 * through the base level's move history and result sequence.
 */
using com.evnetec.minigames.board;
using com.evnetec.minigames.level;
using com.evnetec.minigames.core;
using System;

namespace com.evnetec.blocks.level.classic {
    public class ClassicLevel : AbstractLevel {

        public int PlayerMovements { get; private set; }

        public int LevelMovements { get; private set; }

        protected override string Type { get { return "Classic"; } }

        /// <summary>
        /// The target must be read and the counter zeroed before base.SetupBoard, so that nothing
        /// the base setup triggers sees a stale count.
        /// </summary>
        protected override void SetupBoard() {
            LevelMovements = LevelData.Movements;
            PlayerMovements = 0;
            base.SetupBoard();
        }

        /// <summary>
        /// Counts the move before the base class handles it, so the count already includes this
        /// move when the base logic runs.
        /// </summary>
        protected override bool NewMovement(Address address) {
            PlayerMovements++;
            return base.NewMovement(address);
        }

        /// <summary>
        /// Restores the starting board. The move counter is zeroed and the level unlocked only in
        /// the callback, after the reset animation finishes.
        /// </summary>
        protected override void OnResetLevel() {
            Moves.Clear();
            BoardData data = PlayerBoard.Data;
            data.SetData(LevelData.PlayerData);
            ResultSequence.ResetBoard(data, 
                    delegate {
                        PlayerMovements = 0;
                        Locked = false;
                    });
        }

        /// <summary>
        /// The player's count is compared with the level's target. For example, 7 moves against a
        /// target of 5 gives 2 stars.
        /// </summary>
        protected override int CalcStars() {
            return StarSystem.CalcStars(PlayerMovements, LevelMovements);
        }

        /// <summary>
        /// With an empty move history, back does nothing. Otherwise it steps back one move through
        /// the base class.
        /// </summary>
        protected override void OnBackPressed() {
            if(Moves.Count == 0) {
                return;
            }
            OneMatchBack();
        }
     
    }
}
