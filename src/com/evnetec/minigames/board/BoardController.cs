/*
 * Reads clicks on the player board and flips the pressed block together with its up to eight
 * neighbours as one animated sequence. Presses are locked until that sequence completes, and also
 * while the level is locked or paused. Only presses from input raise OnPress; the Press overload
 * that takes a callback never does.
 */
using com.evnetec.minigames.level;
using com.evnetec.minigames.util;
using Holoville.HOTween;
using System;
using UnityEngine;

namespace com.evnetec.minigames.board {
    public class BoardController : MonoBehaviour {
        /// <summary>
        /// True from the start of a press until its sequence completes.
        /// </summary>
        private bool _locked;
        /// <summary>
        /// Shared parameters for input presses, whose completion just clears the lock.
        /// </summary>
        private SequenceParms _sequenceParms;

        public AbstractLevel Level;
        public PlayerBoard Board;

        public AudioClip TurnSound;

        public Action<Address> OnPress;

        private void Awake() {
            _sequenceParms = new SequenceParms()
                    .Id("press")
                    .OnComplete(delegate {
                        _locked = false;
                    });
        }

        Sequence _sequence;
        /// <summary>
        /// The data for the whole 3×3 area is flipped while the sequence is being built. The
        /// animation only shows the change afterwards.
        /// </summary>
        private void Press(Address address, bool dispatchEvent, 
                    SequenceParms parms) {
            _locked = true;
            int row = address.Row;
            int col = address.Col;
            BoardData boardData = Board.Data;

            _sequence = new Sequence(parms);

            // The loop limits clip the 3×3 area at the board edges, so a corner press flips 4
            // cells and an edge press 6.
            for (int i = Mathf.Max(0, row - 1);
                    i < Mathf.Min(boardData.Rows, row + 2); 
                    i++) {
                for (int j = Mathf.Max(0, col - 1);
                    j < Mathf.Min(boardData.Cols, col + 2);
                    j++) {
                    // Each block is nudged away from the pressed cell by 0.1 per step. Pressing
                    // (1,1) nudges block (0,2) by (0.1, -0.1), while the pressed block gets no
                    // offset.
                    _sequence.Insert(0f, 
                            Board.Turn(i, j, 
                            new Vector3((j - col) * 0.1f, (i - row) * 0.1f)));
                }
            }
            // OnPress runs after the data has changed but before the animation plays.
            if (dispatchEvent && OnPress != null) {
                OnPress(address);
            }
            _sequence.Play();
            Singleton<AudioPlayer>.Instance.PlaySound(TurnSound);
        }

        /// <summary>
        /// Never raises OnPress. It clears the lock and then calls the optional callback when the
        /// animation ends.
        /// </summary>
        public void Press(Address address, Action onComplete) {
            Press(address, false, new SequenceParms()
                    .OnComplete(delegate {
                        _locked = false;
                        if (onComplete != null) {
                            onComplete();
                        }
                    }));
        }

        public virtual void Press(Address address, bool dispatchEvent) {
            Press(address, dispatchEvent, _sequenceParms);
        }

        /// <summary>
        /// Combines this controller's own lock with the level's lock and pause state.
        /// </summary>
        public virtual bool Locked {
            get { return _locked || Level.Locked || Level.Paused; }
        }

        private void Update() {
            if (Locked) {
                return;
            }

            if (!Input.GetMouseButtonDown(0)) {
                return;
            }

            // The ray origin is used as the world point, and z is zeroed so the test against the
            // board's bounds is done in its plane.
            Vector3 worldPoint = Camera.main.ScreenPointToRay(
                    Input.mousePosition).origin;
            worldPoint.z = 0;
            if (!Board.Bounds.Contains(worldPoint)) {
                return;
            }

            Address address = Board.GetBlockAddress(worldPoint);
            Press(address, true);
        }
    }
}
