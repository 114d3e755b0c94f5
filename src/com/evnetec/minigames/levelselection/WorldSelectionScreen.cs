/*
 * Builds one icon per world in Awake: the scene's template icon serves as world 0 and clones of it
 * serve the rest. Each icon is enabled when its index is at most the mode's last unlocked world
 * index.
 */
using com.evnetec.minigames.core;
using com.evnetec.minigames.util;
using UnityEngine;

namespace com.evnetec.minigames.levelselection {
	public class WorldSelectionScreen : AbstractLevelSelectionScreen {
	
		public Transform Icon;
		public UILabel Title;
		
		protected void Awake() {
			GameController controller = Singleton<GameController>.Instance;
			var worlds = controller.WorldDataList;
			bool useStars = controller.SelectedMode.ShowStars;
			int lastUnlockedWorld = controller.SelectedMode.LastUnlockedWorldIndex;
			
			WorldIcon.Manager = this;
			// A last unlocked index below zero leaves even world 0 locked.
			Icon.GetComponent<WorldIcon>().Setup(0, worlds[0], (lastUnlockedWorld >= 0), useStars);
			Icon.name = "Icon 000";

			for(int i = 1; i < worlds.Length; i++) {
				WorldIcon icon = CreateIcon(i).GetComponent<WorldIcon>();
				icon.Setup(i, worlds[i], (i <= lastUnlockedWorld), useStars);
			}
			Grid.Reposition();

			Title.text = GameController.ModeTitle;
		}

		protected Transform CreateIcon(int index) {
			Transform instance = Instantiate(Icon);
			instance.parent = Grid.transform;
			instance.localScale = Vector3.one;
			instance.name = "Icon " + index.ToString("000");

			return instance;
		}
	}
}
