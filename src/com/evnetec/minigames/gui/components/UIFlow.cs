using System.Collections.Generic;
using UnityEngine;

namespace com.evnetec.minigames.gui.components {
    /**
     * Custom implementation of UIFlow
     */
    [AddComponentMenu("NGUI/Interaction/Flow")]
    public class UIFlow : UIGrid
    {
        [ContextMenu("Execute")]
        public override void Reposition ()
        {
            // While the grid is not yet initialised, the layout is only requested and runs after
            // Init.
            if (Application.isPlaying && !mInitDone && NGUITools.GetActive(this))
            {
                mReposition = true;
                return;
            }
            if (!mInitDone) Init();

            mReposition = false;
            var myTransform = transform;
            int cell = 0;
            int line = 0;

            if (sorted)
            {
                var list = new List<Transform>();

                for (int i = 0; i < myTransform.childCount; ++i)
                {
                    Transform t = myTransform.GetChild(i);
                    if (!t) continue;
                    // Skip over items that have already been destroyed but are still listed as we may reposition the grid within the same frame
                    if (hideInactive && !NGUITools.GetActive(t.gameObject))
                        continue;
                    list.Add(t);
                }

                // Sort the list using the desired sorting logic
                Sort(list);

                for (int i = 0, imax = list.Count; i < imax; ++i)
                {
                    Transform t = list[i];
                    if (!NGUITools.GetActive(t.gameObject) && hideInactive) continue;
                    var localPos = t.localPosition;
                    // The z of each item is kept, so only x and y are laid out.
                    var depth = localPos.z;
                    // Items fill a line until the next cell would pass the panel's width or
                    // height, and then wrap to the next line.
                    var pos = (arrangement == Arrangement.Horizontal) ?
                        new Vector3(cellWidth * cell, -cellHeight * line, depth) :
                        new Vector3(cellWidth * line, -cellHeight * cell, depth);

                    if (animateSmoothly && Application.isPlaying)
                    {
                        SpringPosition.Begin(t.gameObject, pos, 15f);
                    }
                    else t.localPosition = pos;

                    ++cell;

                    // The check uses cell + 1, so the wrap happens when the next cell would not
                    // fit. With 100-wide cells on a 350-wide panel, items go to x = 0, 100 and
                    // 200, then the line wraps, because 4 * 100 > 350.
                    if (arrangement == Arrangement.Horizontal ? (cell + 1) * cellWidth > mPanel.width : (cell + 1) * cellHeight > mPanel.height)
                    {
                        cell = 0;
                        ++line;
                    }
                }
            }
            else
            {
                for (int i = 0; i < myTransform.childCount; ++i)
                {
                    var t = myTransform.GetChild(i);
                    if (!NGUITools.GetActive(t.gameObject) && hideInactive) continue;
                    var localPos = t.localPosition;
                    var depth = localPos.z;

                    var pos = (arrangement == Arrangement.Horizontal) ?
                        new Vector3(cellWidth * cell, -cellHeight * line, depth) :
                        new Vector3(cellWidth * line, -cellHeight * cell, depth);

                    if (animateSmoothly && Application.isPlaying)
                    {
                        SpringPosition.Begin(t.gameObject, pos, 15f);
                    }
                    else t.localPosition = pos;

                    ++cell;

                    if (arrangement == Arrangement.Horizontal ? (cell + 1) * cellWidth > mPanel.width : (cell + 1) * cellHeight > mPanel.height)
                    {
                        cell = 0;
                        ++line;
                    }
                }
            }

            // Apply constraints
            if (keepWithinPanel && mPanel != null)
                mPanel.ConstrainTargetToBounds(myTransform, true);

            // Notify the listeners
            if (onReposition != null) onReposition();
        }
    }
}
