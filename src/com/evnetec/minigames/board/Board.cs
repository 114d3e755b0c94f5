/*
 * Lays a BoardData grid out as pooled Block objects centered on this transform. It scales the
 * whole board down to fit MaxSize and records the resulting world bounds for hit testing. Turn and
 * Set keep the data and the blocks' sides in step.
 */
using com.evnetec.minigames.util;
using UnityEngine;

namespace com.evnetec.minigames.board {
    public class Board : MonoBehaviour {
        public ObjectPool BlockPool;

        /// <summary>
        /// Uniform scale applied in CreateBoard, 1 unless the board had to shrink to fit.
        /// </summary>
        protected float Scale;

        /// <summary>
        /// Compared with half the board's width and height, so it acts as a half-size limit.
        /// </summary>
        public Vector2 MaxSize = Vector3.one;
        public Vector2 BlockSize = new Vector2(1.23f, 1.28f);

        public BoardData Data { get; protected set; }
        public Bounds Bounds { get; private set; }

        public Block[][] Blocks { get; private set; }

        /// <summary>
        /// Centering example with block width 1.23 and 3 columns: halfWidth is 1.845. Column 0 sits
        /// at 0.615 - 1.845 = -1.23, column 1 at 0, and column 2 at 1.23.
        /// </summary>
        public void CreateBoard(BoardData data) {
            // Scale is reset first so an earlier shrink does not carry into the new layout.
            transform.localScale = Vector3.one;
            // The board keeps the passed BoardData object itself, so turns change that object.
            Data = data;
            float blockWidth = BlockSize.x;
            float blockHalfWidth = blockWidth / 2;
            float halfWidth = blockWidth * data.Cols / 2;

            float blockHeight = BlockSize.y;
            float blockHalfHeight = blockHeight / 2;
            float halfHeight = blockHeight * data.Rows / 2;

            Blocks = new Block[data.Rows][];
            for (int row = 0; row < data.Rows; row++) {
                Blocks[row] = new Block[data.Cols];
                for (int col = 0; col < data.Cols; col++) {
                    Block block = CreateBlock(
                            "Block [" + row + "," + col + "]");
                    Vector3 position = new Vector3(
                            blockWidth * col + blockHalfWidth - halfWidth,
                            blockHeight * row + blockHalfHeight - halfHeight, 
                            row * 0.1f);
                    block.Init(data.Get(row, col), position);
                    Blocks[row][col] = block;
                }
            }

            Vector3 size = new Vector3(halfWidth * 2,
                    halfHeight * 2, 1);

            Scale = 1;
            // Example: 4 columns give halfWidth 2.46. With MaxSize.x of 2, the width scale is 2 /
            // 2.46 ≈ 0.81. The smaller of the two axis scales is used, which keeps the
            // proportions.
            if (halfWidth > MaxSize.x || halfHeight > MaxSize.y) {
                float widthScale = halfWidth > MaxSize.x ? 
                        MaxSize.x / halfWidth : 1;
                float heightScale = halfHeight > MaxSize.y ? 
                        MaxSize.y / halfHeight : 1;

                Scale = Mathf.Min(widthScale, heightScale);
                transform.localScale = new Vector3(Scale, Scale, Scale);

                size.x *= Scale;
                size.y *= Scale;
            }
            // The bounds are centered on the world position and use the scaled size, so they match
            // what is drawn.
            Bounds = new Bounds(transform.position, size);
        }

        /// <summary>
        /// Blocks come from the pool and are parented and renamed with their grid address.
        /// </summary>
        private Block CreateBlock(string blockName) {
            Transform block = BlockPool.GetObject(); 
            block.parent = transform;
            block.localScale = Vector3.one;
            block.gameObject.name = blockName;
            return block.GetComponent<Block>();
        }

        /// <summary>
        /// Flips the data cell and shows the new side at once, without animation.
        /// </summary>
        public void Turn(int row, int col) {
            Blocks[row][col].Side = Data.Turn(row, col);
        }

        /// <summary>
        /// Writes the data cell and the block together so they stay in step.
        /// </summary>
        public void Set(int row, int col, bool value) {
            Data.Set(row, col, value);
            Blocks[row][col].Side = value;
        }
    }
}
