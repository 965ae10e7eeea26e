namespace BelvoTix
{
    /// <summary>
    /// Wave state of DefenseController. None is the idle value the controller starts in; DelayStart
    /// moves it to Start once the opening delay has passed.
    /// </summary>
    public enum DefenseState
    {
        None,
        Start,
        StartWait,
        OutMonster,
        OutingMonster,
        EndMonster,
        EndWait,
        End
    }
}
