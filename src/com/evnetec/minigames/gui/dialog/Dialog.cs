/*
 * Base for dialogs. Setup tints the optional background, Close destroys the game object, and
 * OnDestroy then raises Destroyed so subscribers can clean up.
 */
using System;
using UnityEngine;

namespace com.evnetec.minigames.gui.dialog {
    /** Implements a generic dialog. */
    public class Dialog : MonoBehaviour {
        public UISprite Background;
        /// <summary>
        /// When set, DialogManager.BackPressed leaves the dialog open.
        /// </summary>
        public bool IgnoreBack;
        // ReSharper disable once InconsistentNaming
        public Action Destroyed;
        
        protected virtual void OnDestroy() {
            if (Destroyed != null) Destroyed();
        }

        public void Setup(Color color) {
            if (Background != null) Background.color = color;
        }

        public void Open() {}

        public void Close() {
            Destroy(gameObject);
        }
    }
}
