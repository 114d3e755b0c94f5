/*
 * Shows a challenge level's title and the number of movements it has left.
 */
namespace com.evnetec.blocks.level.challenge {
	using minigames.core;

	public class ChallengeView : AbstractLevelView {
		public ChallengeLevel Level;
		public UILabel MovementsLabel;
		
		private int _movementsLeft;

		private void Update () {
			int movements = Level.MovementsLeft;
			// Polls the level every frame but rewrites the label only when the count has changed.
			if (_movementsLeft == movements) { return; }
			_movementsLeft = movements;
			MovementsLabel.text = movements.ToString();
		}

		protected override void OnLevelStart () {
			LevelTitleLabel.text = GameController.LevelTitle;
		}
	}
}
