/*
 * Global colors shared through static fields. Block reads the front and back colors whenever its
 * side is set, and GameController overwrites them from the selected world.
 */
using UnityEngine;

namespace com.evnetec.minigames.core {
    public class Options {
        public static Color HeaderColor = Color.gray;
        /// <summary>
        /// Read-only fallback, unlike the mutable HeaderColor.
        /// </summary>
        public static readonly Color DefaultHeaderColor = new Color(0.369f, 
                0.506f, 0.208f);
        public static Color BlockFrontColor = new Color(0.862f,
                0.902f, 0.929f);
        public static Color BlockBackColor = new Color(0.38f,
                0.408f, 0.424f);
    }
}
