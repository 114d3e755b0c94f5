/*
 * The board the player presses. It can be reset to given data without animation, map a world point
 * to a grid address, and return a block's unplayed flip animation.
 */
using Holoville.HOTween;
using UnityEngine;

namespace com.evnetec.minigames.board {
    public class PlayerBoard : Board {
        /// <summary>
        /// Builds a new BoardData with the same dimensions, so wrong-length data throws, then
        /// repaints every block.
        /// </summary>
        public void ResetBoard(string resetData) {
            Data = new BoardData(Data.Rows, Data.Cols, resetData); 
            for(int i=0; i<Blocks.Length; i++) {
                for(int j=0; j<Blocks[i].Length; j++) {
                    Blocks[i][j].Side = Data.Get(i, j);
                }
            }
        }

        /// <summary>
        /// The point is moved into local space, offset by half the bounds and divided by their size
        /// to give 0 to 1 on each axis. That value is then multiplied by the column or row count
        /// and floored. Rows count upward from the bottom, matching CreateBoard.
        /// </summary>
        public Address GetBlockAddress(Vector3 worldPoint) {
            Vector3 localPoint = transform.InverseTransformPoint(worldPoint) * Scale;
            localPoint.x = (localPoint.x + Bounds.extents.x) / Bounds.size.x;
            localPoint.y = (localPoint.y + Bounds.extents.y) / Bounds.size.y;
            return new Address {
                    Row = Mathf.FloorToInt(localPoint.y * Data.Rows),
                    Col = Mathf.FloorToInt(localPoint.x * Data.Cols)
            };
        }

        /// <summary>
        /// Flips the data now and returns the block's flip sequence for the caller to play.
        /// </summary>
        public Sequence Turn(int row, int col, Vector3 position) {
            return Blocks[row][col].SetSide(Data.Turn(row, col), position);
        }
    }
}
