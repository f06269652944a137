namespace LansaDex.Utility
{
    public static class Tweens
    {
        /// <summary>
        /// The value at time t of a steady move from start by change over duration.
        /// </summary>
        public static float LinearTween(float t, float start, float change, float duration)
        {
            return change * t / duration + start;
        }
    }
}
