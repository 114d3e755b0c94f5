/*
 * Value-type record of a level's size, two data strings and movement count.
 */
namespace com.evnetec.minigames.level
{
    public struct LevelData
    {
        public int Rows;
        public int Cols;
        public string ModelData;
        public string PlayerData;
        public int Movements;
    }
}
