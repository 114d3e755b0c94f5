/*
 * Board controller whose input is never locked, for play inside the editor.
 */
namespace com.evnetec.blocks.leveleditor {
	using com.evnetec.minigames.board;

	public class EditorGameBoardController : BoardController {
		public override bool Locked {
			get { return false; }
		}
	}
}
