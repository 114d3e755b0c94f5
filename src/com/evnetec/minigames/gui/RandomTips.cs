using UnityEngine;

namespace com.evnetec.minigames.gui {
    /** Shows a tip from a file */
	public class RandomTips : MonoBehaviour
	{
		public UILabel TipLabel;
	    private string[] _tips;

        private static string[] LoadTips() {
            return FileReader<string>.Parse("tips", ParseLine);
		}

		private static string ParseLine(string line) {
			return line;
		}

	    public void ShowRandomTip() {
	        if (_tips == null) _tips = LoadTips();
			// The upper bound of Random.Range for ints is exclusive, so the length lets every tip
			// be picked.
			TipLabel.text = "tip: " + _tips[Random.Range(0, _tips.Length)];
		}
	}
}
