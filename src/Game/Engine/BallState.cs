namespace Game.Engine
{
    /// <summary>
    /// LogicalBall.state. The views use two sets of names for the same states, so both are
    /// here as aliases.
    /// </summary>
    public enum BallState : uint
    {
        /// <summary> Out of play: not on the table and not drawn. </summary>
        None = 0,
        Reset = 0,
        /// <summary> On the table, taking part in the physics. </summary>
        OnTable = 1,
        /// <summary> Captured by a pocket and still dropping in (LogicalBall.MakeFreeDrop). </summary>
        PocketedDrop = 2,
        Pocket = 2,
        /// <summary> In the pocket or its basket. </summary>
        PocketedRoll = 3,
        Free = 3,
        /// <summary> Being lowered back onto the table (LogicalBall.MakeFreeDown). </summary>
        JustOnTable = 4,
        FreeDown = 4,
        /// <summary> Rolling in from the side to its spot (Table.putTheBall, LogicalBall.PutTheBall). </summary>
        OnCushion = 5,
        Reseting = 5,
    }
}
