/*
 * Base for grid-based selection screens; Show and Hide toggle the game object and record the
 * result in Visible.
 */
using UnityEngine;

namespace com.evnetec.minigames.levelselection {
	public abstract class AbstractLevelSelectionScreen : MonoBehaviour {
	
		public UIGrid Grid;
		public UIScrollBar ScrollBar;

		public bool Visible {
			get;
			private set;
		}

		public virtual void Show() {
			Visible = true;
			gameObject.SetActive(true);
		}

		public virtual void Hide() {
			Visible = false;
			gameObject.SetActive(false);
		}
	}
}
