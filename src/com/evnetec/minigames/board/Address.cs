/*
 * A row and column pair, copied by value as a struct.
 */
namespace com.evnetec.minigames.board
{
    public struct Address
    {
        public int Row;
        public int Col;
    }
}
