/*
 * Sets up one world button with its number, earned-star progress and locked look, and on selection
 * sends OnWorldSelected with its index upward from the static Manager, which WorldSelectionScreen
 * assigns.
 */
using com.evnetec.minigames.core;
using com.evnetec.minigames.data;
using UnityEngine;

namespace com.evnetec.minigames.levelselection {
	public class WorldIcon : MonoBehaviour {

		public static MonoBehaviour Manager;

		int _index;
		
		public UILabel WorldTitle;
		public UILabel WorldLabel;
		public UILabel ProgressLabel;
		public UIButton Button;
		public UISprite StarIcon;
		public UISprite LockIcon;
		public UIWidget Content;
		
		public void Setup(int index, WorldData worldData, bool isEnabled, bool useStars) {
			_index = index;
			WorldLabel.text = (index + 1).ToString();
			// The maximum is three per level with stars, else one: 10 levels show "n/30" or
			// "n/10".
			ProgressLabel.text = worldData.StarsEarned + "/" + (worldData.LevelCount * (useStars ? 3 : 1));

			if(isEnabled) {
				StarIcon.color = StarSystem.WonColor;
				LockIcon.gameObject.SetActive(false);
			}
			else {
				// The title's alpha is saved because assigning its color overwrites the alpha as
				// well.
				float titleAlpha = WorldTitle.alpha;
				ProgressLabel.color = WorldLabel.color = WorldTitle.color = Button.defaultColor;
				WorldTitle.alpha = titleAlpha;

				Content.alpha = 0.25f;
				StarIcon.color = StarSystem.LostColor;
				LockIcon.gameObject.SetActive(true);
			}

			Button.isEnabled = isEnabled;
			Button.UpdateColor(isEnabled, true);
		}

		public void Select() {
			Manager.SendMessageUpwards("OnWorldSelected", _index);
		}
	}
}
