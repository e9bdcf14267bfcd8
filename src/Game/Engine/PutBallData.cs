namespace Game.Engine
{
    /// <summary>
    /// Shared flag of the put-ball animation: true while the box slides (GamePutBallView).
    /// </summary>
    public static class PutBallData
    {
        public static bool isMovePutBallBox;
    }
}
