/// <summary>
/// Scene names; ToString() gives the name passed to SceneManager.LoadScene.
/// </summary>
public enum Scene
{
    Loading,
    Melee,
    Team,
    Royale
}
