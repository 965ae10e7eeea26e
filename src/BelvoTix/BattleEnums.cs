namespace BelvoTix
{
    /// <summary>
    /// What a kill counts as (Unit.CalculateKill), for the kill notice and its sound.
    /// </summary>
    public enum KillCategory
    {
        None,
        FirstBlood,
        DoubleKill,
        TripleKill,
        Unstoppable,
        ShutDown
    }

    /// <summary>
    /// State of a battle (ControllerBase.gameState). At End no more deaths are played out.
    /// </summary>
    public enum GameState
    {
        None,
        End
    }
}
