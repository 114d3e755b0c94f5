namespace com.evnetec.minigames.level {

	/// <summary>
	/// Values can be:
	/// ' ' - Inactive
	/// '0' - Active
	/// '1' - Won with one star
	/// '2' - Won with two stars
	/// '3' - Won with three stars
	/// </summary>
	public class LevelState {
	
		public const char Inactive = ' ';
		public const char Active = '0';

		public const char BeatedOneStar = '1';
		public const char BeatedTwoStars = '2';
		public const char BeatedThreeStars = '3';

		/// <summary>
		/// Any star count other than 3 or 2, including 0 or negative, maps to one star, so a win
		/// always records at least one star.
		/// </summary>
		public static char BeatedWithStars(int stars) {
			return stars == 3 ? BeatedThreeStars : (stars == 2 ? BeatedTwoStars : BeatedOneStar);
		}

		/// <summary>
		/// Returns -1 for Inactive (' ') since a space has no numeric value, and 0 to 3 for the
		/// other states.
		/// </summary>
		public static int NumericValue(char value) {
			return (int) char.GetNumericValue(value);
		}
		
	}
}
