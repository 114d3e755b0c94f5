/*
 * Editor board controller that is never locked and turns the pressed block at once.
 */
namespace com.evnetec.blocks.leveleditor {
	using com.evnetec.minigames.board;
	using UnityEngine;
	
	public class EditorBoardController : BoardController {
		public override void Press (Address address, bool dispatchEvent) {
			Board.Turn(address.Row, address.Col, Vector3.zero).Play();
			// Listeners hear only presses made with dispatchEvent set.
			if (dispatchEvent && OnPress != null) {
				OnPress(address);
			}
		}
		
		public override bool Locked {
			get { return false; }
		}
	}
}
