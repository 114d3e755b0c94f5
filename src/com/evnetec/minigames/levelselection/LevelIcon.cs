/*
 * Configures one level button from its index and state character, and reports clicks upward as
 * OnLevelSelected with the zero-based index.
 */
using com.evnetec.minigames.level;
using UnityEngine;

namespace com.evnetec.minigames.levelselection {

	public class LevelIcon : MonoBehaviour {
	
		public UIButton Button;
		public UILabel Label;
		public StarIcons Stars;
		
		int _index;

		/// <summary>
		/// Only inactive or unrecognized states disable the button; the stars get justOneStar as
		/// the inverse of showStars.
		/// </summary>
		void SetState(char state, bool showStars) {
			switch(state) {
				case LevelState.Active:
				case LevelState.BeatedOneStar:
				case LevelState.BeatedTwoStars:
				case LevelState.BeatedThreeStars:
					Label.color = Button.disabledColor;
					Label.alpha = 1;
					Button.isEnabled = true;
					break;

				default:
					Label.color = Button.hover;
					Label.alpha = 0.7f;
					Button.isEnabled = false;
					break;
			}
			Stars.SetState(state, !showStars);
		}

		public void Setup(int iconNumber, char state, bool showStars) {
			_index = iconNumber;
			// Shows one-based numbers, so index 0 displays 1.
			Label.text = (iconNumber + 1).ToString("#");

			SetState(state, showStars);
		}

		public void OnSelect() {
			SendMessageUpwards("OnLevelSelected", _index);
		}
	}
}
