/*
 * Fills the grid with pooled level icons for one world and defers the grid layout to the next
 * LateUpdate through the _reposition flag. Hide resets the pool and lays out the grid again.
 */
using com.evnetec.minigames.core;
using com.evnetec.minigames.data;
using com.evnetec.minigames.level;
using com.evnetec.minigames.util;
using UnityEngine;

namespace com.evnetec.minigames.levelselection {
	public class LevelSelectionScreen : AbstractLevelSelectionScreen {

		public ObjectPool Pool;
		public UISprite HeaderBackground;

		public UILabel ModeLabel;
		public UILabel WorldLabel;

		bool _reposition;

		public void Populate(WorldData data, bool showStars) {
			// Pads missing states with inactive markers, so 5 levels with states "01" get three
			// trailing spaces and indexing by level stays in range.
			string states = ValidateGroupData(data.LevelsStates, data.LevelCount);

			for(int i = 0; i < data.LevelCount; i++) {
				LevelIcon icon = CreateIcon(i).GetComponent<LevelIcon>();
				icon.Setup(i, states[i], showStars);
			}

			_reposition = true;
		}
		
		void LateUpdate() {
			if(!_reposition) {
				return;
			}

			Grid.Reposition();
			// Scrolls back to the start after the layout.
			ScrollBar.value = 0;
			_reposition = false;
		}

		private static string ValidateGroupData(string states, int levelCount) {
			int diff = (levelCount - states.Length);
			if(diff <= 0) {
				return states;
			}

			return states + new string(LevelState.Inactive, diff);
		}

		public override void Show() {
			HeaderBackground.color = Options.HeaderColor;

			ModeLabel.text = GameController.ModeTitle;
			WorldLabel.text = GameController.WorldTitle;

			base.Show();
		}

		public override void Hide() {
			base.Hide();

			Pool.Reset();
			Grid.Reposition();
		}

		protected Transform CreateIcon(int index) {
			Transform instance = Pool.GetObject();
			instance.parent = Grid.transform;
			instance.localScale = Vector3.one;
			instance.name = "Icon " + index.ToString("000");

			return instance;
		}
	}
}
