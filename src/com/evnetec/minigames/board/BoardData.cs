/*
 * Board state as a row-major array of '1' and '0' characters, which read as true and false. Turn
 * flips one cell and returns its new value.
 */
using UnityEngine;
using System;

namespace com.evnetec.minigames.board {
    public class BoardData {
        public readonly int Cols;
        public readonly int Rows;

        public BoardData(int rows, int cols, string data) {
            Rows = rows;
            Cols = cols;
            SetData(data);
        }

        public char[] Data { get; private set; }

        /// <summary>
        /// The string length must equal Rows × Cols, or an exception is thrown.
        /// </summary>
        public void SetData(string data) {
            Data = data.ToCharArray();
            if (data.Length != Cols * Rows) {
                throw new Exception("Invalid Block Data: data length=" +
                        data.Length + ", cells count:" + (Cols * Rows));
            }
        }

        /// <summary>
        /// Row-major index. With 3 columns, cell (1,2) is index 1 × 3 + 2 = 5.
        /// </summary>
        public bool Get(int row, int col) {
            return Get(row * Cols + col);
        }

        public void Set(int row, int col, bool value) {
            Set(row * Cols + col, value);
        }

        /// <summary>
        /// Only '1' reads as true; any other character reads as false.
        /// </summary>
        public bool Get(int index) {
            return Data[index] == '1';
        }

        public void Set(int index, bool value) {
            Data[index] = value ? '1' : '0';
        }

        /// <summary>
        /// Flips the cell in place and returns its new side.
        /// </summary>
        public bool Turn(int row, int col) {
            int index = row * Cols + col;
            bool side = !Get(index);
            Set(index, side);
            return side;
        }
    }
}
