namespace BelvoTix
{
    /// <summary>
    /// Phases of a Royale match, in the order RoyaleController.Update walks them on the match clock.
    /// GameOver is set from outside (death or last tank standing) and leads to End.
    /// </summary>
    public enum RoyaleState
    {
        None,
        Start,
        Aircraft,
        Battle,
        BombStart,
        SafeRefresh,
        PoisonusTip,
        BombEnd,
        PoisonousFamine,
        SafeSmallOne,
        SafeSmallTwo,
        SafeDisappear,
        GameOver,
        End
    }
}
