namespace Core
{
    public enum EGameState
    {
        Start,
        Gaming,
        Pause,
        End,
        MAINUI,
        INBATTLE,
        GameStart,
        GameExit,
    }

    public enum EQTEState
    {
    }

    /// <summary>
    /// The arrow prefabs are built one per value, in this order.
    /// </summary>
    public enum EDirection
    {
        Up,
        Down,
        Left,
        Right,
    }

    public enum EEndType
    {
        Win,
        Fail,
    }

    public enum EGameModel
    {
        Normal,
        Joy,
    }

    /// <summary>
    /// Each value selects a sprite in InitBubble; YouXiao also shrinks the text.
    /// </summary>
    public enum EBubbleType
    {
        Yuan,
        Juxing,
        YouXiao,
        YunTu,
    }
}
