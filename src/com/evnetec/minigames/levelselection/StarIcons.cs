/*
 * Colors a row of star sprites from a level state character, using colors copied once from
 * StarSystem into statics.
 */
using com.evnetec.minigames.core;
using com.evnetec.minigames.level;
using UnityEngine;

namespace com.evnetec.minigames.levelselection {
	public class StarIcons : MonoBehaviour {

		public UISprite[] Stars;
		static Color _wonColor;
		static Color _lostColor;

		void Awake() {
			// A default color means the statics are still unset; later instances skip the copy.
			if(_wonColor != default(Color)) {
				return;
			}
			_wonColor = StarSystem.WonColor;
			_lostColor = StarSystem.LostColor;
		}

		public void SetState(char state, bool justOneStar) {
			if(state == LevelState.Inactive) {
				Dim();
				return;
			}
			// Digits give their value, so '2' lights two stars and '0' lights none; a non-digit
			// yields -1 and dims every star.
			int val = (int) char.GetNumericValue(state);
			if(val < 0) {
				Dim();
				return;
			}

			// Single-star mode uses only the middle sprite, lit for any win.
			if(justOneStar) {
				Stars[0].gameObject.SetActive(false);
				Stars[2].gameObject.SetActive(false);
				Stars[1].color = (val > 0) ? _wonColor : _lostColor;
			}
			else {
				Stars[0].gameObject.SetActive(true);
				Stars[2].gameObject.SetActive(true);

				for(int i = 0; i < Stars.Length; i++) {
					Stars[i].color = (i < val) ? _wonColor : _lostColor;
				}
			}
		}

		void Dim() {
			foreach(UISprite star in Stars) {
				star.color = _lostColor;
			}
		}
	}
}
