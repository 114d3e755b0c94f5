/*
 * Enumerates playback directions, with reverse and forward as signed opposites around zero.
 */
namespace AnimationOrTween
{
    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }
}
