/*
 * Debug helper: each frame copies TimeScale into Unity's global Time.timeScale, and a 100x100
 * top-left button makes the GameController singleton run ResetPersistentValues.
 */
using com.evnetec.minigames.core;
using com.evnetec.minigames.util;
using UnityEngine;

public class POC : MonoBehaviour
{
    public float TimeScale = 1;

    private void OnGUI()
    {
        if (GUI.Button(new Rect(0, 0, 100, 100), string.Empty))
        {
            Singleton<GameController>.Instance.SendMessage("ResetPersistentValues");
        }
    }

    // Update is called once per frame
    private void Update()
    {
        Time.timeScale = TimeScale;
    }
}
