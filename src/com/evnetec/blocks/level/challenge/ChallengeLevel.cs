/*
 * Gives a level a budget of LevelData.Movements moves: each movement spends one and each
 * OneMatchBack gives one back. If a movement spends the last one and base.NewMovement returned
 * false, Lose locks input and plays the lose result, then undoes the moves one at a time.
 */
namespace com.evnetec.blocks.level.challenge {
	using Holoville.HOTween;
	using minigames.board;
	using minigames.level;

	public class ChallengeLevel : AbstractLevel {
		public int MovementsLeft { get; private set; }

		protected override string Type {
			get { return "Challenge"; }
		}

		protected override void SetupBoard () {
			MovementsLeft = LevelData.Movements;
			base.SetupBoard();
		}

		protected override bool NewMovement (Address address) {
			MovementsLeft--;
			if (base.NewMovement(address)) { return true; }
			if (MovementsLeft > 0) { return false; }
			Lose();
			return false;
		}

		private void Lose () {
			Locked = true;
			ResultSequence.Lose(() => MatchesBack(0.3f));
		}

		protected override void OnResetLevel () {
			MatchesBack(0.8f);
		}

		private void MatchesBack (float delay) {
			if (Moves.Count == 0) { Locked = false; return; }
			Locked = true;
			// Input stays locked until the last step ends; with three moves and delay 0.8, the
			// undos fire at 0.8, 1.15 and 1.5 seconds.
			var sequence = new Sequence(new SequenceParms().Id("matches_back").OnComplete(() => Locked = false));
			sequence.AppendInterval(delay);
			for (int i = 0; i < Moves.Count; i++) {
				sequence.AppendCallback(OneMatchBack);
				sequence.AppendInterval(0.35f);
			}
			sequence.Play();
		}

		protected override void OneMatchBack () {
			base.OneMatchBack();
			MovementsLeft++;
		}

		protected override void OnBackPressed () {
			MatchesBack(0.1f);
		}

		protected override int CalcStars () {
			return 1;
		}
	}
}
