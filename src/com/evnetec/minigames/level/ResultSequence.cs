/*
 * Plays end-of-round animations over every block of PlayerBoard, each starting after a half-second
 * delay through AnimationUtil.Invoke and calling onComplete when its sequence finishes. Lose snaps
 * all blocks to a color and scale and animates them back together. Win lifts and tints blocks in a
 * wave staggered by column. ResetBoard dips each block, changes its side to the reset data at the
 * bottom of the dip, then raises it back.
 */
using System;
using com.evnetec.minigames.board;
using com.evnetec.minigames.util;
using Holoville.HOTween;
using UnityEngine;

namespace com.evnetec.minigames.level {
	public class ResultSequence : MonoBehaviour {

		public Board PlayerBoard;
		public AudioClip LoseSound;
		public AudioClip WinSound;

		public Color LoseColor = Color.white;
		public float LoseAnimationTime = 0.25f;
		public Vector3 LoseScale = Vector3.one;

		public Color WinColor = Color.white;
		public float WinAnimationTime = 0.2f;
		public float WinYOffset = 0.1f;

		public void Lose(Action onComplete) {
			AnimationUtil.Invoke(0.5f,
				delegate {
					Singleton<AudioPlayer>.Instance.PlaySound(LoseSound);
					
					var sequence = new Sequence(new SequenceParms()
						.Id("lose")
						.OnComplete(delegate {
							onComplete();
						}));
					
					Block[][] blocks = PlayerBoard.Blocks;
					foreach(Block[] row in blocks) {
						foreach(Block block in row) {
							// From tweens start at LoseColor and LoseScale and animate back to
							// each block's present values over LoseAnimationTime.
							sequence.Insert(0, HOTween.From(block.Renderer, LoseAnimationTime, "color", LoseColor));
							sequence.Insert(0, HOTween.From(block.transform, LoseAnimationTime, "localScale", LoseScale));
						}
					}
					sequence.Play();
				}
			);
		}

		public void Win(Action onComplete) {
			AnimationUtil.Invoke(0.5f,
				delegate {
					var sequence = new Sequence(new SequenceParms()
						.Id("win")
						.OnComplete(delegate {
							onComplete();
						}));

					Block[][] blocks = PlayerBoard.Blocks;
					foreach(Block[] row in blocks) {
						for(int j = 0; j < row.Length; j++) {
							Block block = row[j];

							var blockSequence = new Sequence();

							// Captured before tweening so the second half returns the block to its
							// own color and position.
							Color originalColor = block.Renderer.color;
							Vector3 originalPosition = block.transform.localPosition;
							Vector3 end = originalPosition;
							end.y += WinYOffset;

							// Insert returns the sequence duration, here WinAnimationTime, so the
							// return tweens begin right after the rise.
							float duration = blockSequence.Insert(0, HOTween.To(block.Renderer, WinAnimationTime, "color", WinColor));
							blockSequence.Insert(0, HOTween.To(block.transform, WinAnimationTime, "localPosition", end));
							blockSequence.Insert(duration, HOTween.To(block.Renderer, WinAnimationTime, "color", originalColor));
							blockSequence.Insert(duration, HOTween.To(block.transform, WinAnimationTime, "localPosition", originalPosition));
							// The delay depends only on the column: with the default 0.2s time,
							// column 3 starts at 0.3s and finishes at 0.7s.
							sequence.Insert(j * 0.1f, blockSequence);
						}
					}
					sequence.Play();
					Singleton<AudioPlayer>.Instance.FadeAndSaveMusicVolume(0.3f, 2);
					Singleton<AudioPlayer>.Instance.PlaySound(WinSound);
				}
			);
		}

		public void ResetBoard(BoardData resetData, Action onComplete) {
			AnimationUtil.Invoke(0.5f,
				delegate {
					var sequence = new Sequence(new SequenceParms()
						.Id("reset_board")
						.OnComplete(delegate {
							onComplete();
						}));

					Block[][] blocks = PlayerBoard.Blocks;
					
					int rowCount = blocks.Length;

					// Rightmost columns start first and rows add 0.01s: in a 3-wide row 1, column
					// 2 starts at 0.01s and column 0 at 0.21s.
					for(int i = 0; i < rowCount; i++) {
						for(int j = 0; j < blocks[i].Length; j++) {
							Block block = blocks[i][j];

							var blockSequence = new Sequence();

							Vector3 originalPosition = block.transform.localPosition;
							Vector3 end = originalPosition;
							end.y -= WinYOffset;

							// Copies of the loop counters for the closure; the for-loop variables
							// are shared across iterations, so capturing them directly would read
							// their final values.
							int row = i;
							int col = j;
							
							blockSequence.Append(HOTween.To(
								block.transform,
								WinAnimationTime,
								new TweenParms()
									.Prop("localPosition", end)
									.OnComplete(delegate {
										// The side changes when the block reaches the bottom of
										// its dip, before it rises back.
										block.Side = resetData.Get(row, col);
									})));
							blockSequence.Append(HOTween.To(block.transform, WinAnimationTime, "localPosition", originalPosition));
							
							// Order by x-axis left to right and then by y-axis from back to front.
							sequence.Insert(i * 0.01f + (blocks[i].Length - 1 - j) * 0.1f, blockSequence);
						}
					}
					sequence.Play();
				}
			);
		}
	}
}
