/*
 * Coordinates the world and level selection screens behind ScreenTransition's foreground cover,
 * and routes back, world and level choices through the GameController singleton. A static flag
 * saved in OnDestroy remembers whether the level list was visible. When the scene loads again,
 * Awake uses it to reopen that list after a half-second delay instead of the world list. Each
 * switch covers the view with the foreground, swaps screens in the cover's callback, then
 * uncovers.
 */
using com.evnetec.minigames.core;
using com.evnetec.minigames.screens;
using com.evnetec.minigames.util;
using UnityEngine;

namespace com.evnetec.minigames.levelselection {
	/// <summary>
	/// Handles the level (or world) selection logic.
	/// </summary>
	public class LevelSelection : MonoBehaviour {
		/// <summary>
		/// Static so the value outlives this object's destruction and is read by the next
		/// instance's Awake.
		/// </summary>
		static bool _levelSelectionVisible;

		public WorldSelectionScreen WorldSelectionScreen;
		public LevelSelectionScreen LevelSelectionScreen;
		public ScreenTransition ScreenTransition;
		public AudioClip Music;

		void Awake() {
			Singleton<AudioPlayer>.Instance.FadeToMusic(Music);
			
			if(_levelSelectionVisible) {
				ScreenTransition.HideForeground(1f, true, false);
			
				AnimationUtil.Invoke(0.5f, delegate {
					GameController controller = Singleton<GameController>.Instance;
					
					LevelSelectionScreen.Populate(controller.SelectedWorldData, controller.SelectedMode.ShowStars);
			
					WorldSelectionScreen.Hide();
					LevelSelectionScreen.Show();
				});
			}
			else {
				ScreenTransition.HideForeground(true, true);
				LevelSelectionScreen.Hide();
				WorldSelectionScreen.Show();
			}
		}

		public void Back() {
			// When the controller returns true, this method does nothing else.
			if(Singleton<GameController>.Instance.BackPressed()) {
				return;
			}

			if(!LevelSelectionScreen.Visible) {
				ScreenTransition.ShowForeground(true, true, Singleton<GameController>.Instance.GotoMainScreen);
			}
			else {
				ScreenTransition.ShowForeground(true, false, delegate { 
						LevelSelectionScreen.Hide();
						WorldSelectionScreen.Show();
						ScreenTransition.HideForeground(true, false);
					});
			}
		}

		void OnLevelSelected(int selectedIndex) {
			ScreenTransition.ShowForeground(true, false, delegate { Singleton<GameController>.Instance.LoadLevel(selectedIndex); });
		}

		void OnWorldSelected(int index) {
			GameController controller = Singleton<GameController>.Instance;
			controller.SelectedWorldIndex = index;
			// Filled before the cover starts, so the icons already exist when the callback shows
			// the screen.
			LevelSelectionScreen.Populate(controller.SelectedWorldData, controller.SelectedMode.ShowStars);

			ScreenTransition.ShowForeground(true, false, delegate {
					WorldSelectionScreen.Hide();
					LevelSelectionScreen.Show();
					ScreenTransition.HideForeground(true, false);
				});
		}

		private void OnDestroy() {
			_levelSelectionVisible = LevelSelectionScreen.Visible;
		}
	}
}
