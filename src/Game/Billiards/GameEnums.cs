namespace Game.Billiards
{
    /// <summary>
    /// 玩法: eight-ball or snooker. Lua passes it as int (LuaView.Initialize, LuaView.gamePlay).
    /// </summary>
    public enum GamePlay
    {
        Eight = 0,
        Snooker = 1,
    }

    /// <summary>
    /// 游戏类型. Practice and Single are played alone (BallManager.IsSingleGame); target prompts
    /// show only Online.
    /// </summary>
    public enum GameType
    {
        Practice = 0,
        Single = 1,
        Online = 2,
        Guide = 3,
    }

    /// <summary>
    /// 游戏状态: Start (new game), Shoot (aiming), Rolling (engine running), Stoping (all at rest).
    /// </summary>
    public enum GameState
    {
        Start = 0,
        Shoot = 1,
        Rolling = 2,
        Stoping = 3,
    }

    /// <summary>
    /// 回合: whose turn it is; any value other than Self is the opponent's turn.
    /// </summary>
    public enum GameRound
    {
        None = 0,
        Self = 1,
    }

    /// <summary>
    /// 八球目标: Small is balls 1-7, Large balls 9-15; None before the groups are divided.
    /// </summary>
    public enum GameTarget
    {
        None = 0,
        Small = 1,
        Large = 2,
    }

    /// <summary>
    /// 自由球: where the white ball may be placed by hand; Half is the left half of the table,
    /// where the white ball breaks from, DArea the snooker D.
    /// </summary>
    public enum Freedom
    {
        None = 0,
        Half = 1,
        Full = 2,
        DArea = 3,
    }

    /// <summary>
    /// 斯诺克目标球
    /// </summary>
    public enum SnookerTarget
    {
        None = 0,
        RedBall = 1,
        ColorBall = 2,
        YellowBall = 3,
        GreenBall = 4,
        BrownBall = 5,
        BlueBall = 6,
        PinkBall = 7,
        BlackBall = 8,
        AllBall = 9,
    }
}
