/*
 * Star rating rules and the colors used for won and lost stars.
 */
using UnityEngine;

namespace com.evnetec.minigames.core {
    public class StarSystem {
        public static readonly Color WonColor = new Color(0.996f,
               0.643f, 0.114f);
        public static readonly Color LostColor = new Color(0.639f,
                0.639f, 0.639f, 0.56f);

        /// <summary>
        /// 3 stars at or under the target. With a target of 5, 7 moves give diff 2, which is under
        /// 15, so 2 stars. 25 moves give diff 20, which is 15 or more, so 1 star.
        /// </summary>
        public static int CalcStars(int playerMovements, int levelMovements) {
            int diff = playerMovements - levelMovements;
            return diff <= 0 ? 3 : diff < levelMovements * 3 ? 2 : 1;
        }
    }
}
