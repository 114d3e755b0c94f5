/*
 * Base view for a level screen: on Start it shows the selected mode's name and paints the header
 * and screens backgrounds with Options.HeaderColor.
 */
namespace com.evnetec.blocks.level {
	using minigames.core;
	using minigames.util;
	using UnityEngine;

	public abstract class AbstractLevelView : MonoBehaviour {
		public UILabel ModeLabel;
		public UILabel LevelTitleLabel;
		public UISprite HeaderBackground;
		public UISprite ScreensBackground;

		protected abstract void OnLevelStart ();

		protected virtual void Start () {
			ModeLabel.text = Singleton<GameController>.Instance.SelectedMode.Name;
			HeaderBackground.color = Options.HeaderColor;
			ScreensBackground.color = Options.HeaderColor;
		}
	}
}
