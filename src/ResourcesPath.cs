/// <summary>
/// Folder prefixes of paths given to Resources.Load.
/// </summary>
public static class ResourcesPath
{
    /// <summary>Sound clips played by name, e.g. Sounds + "sound-ui-opera".</summary>
    public const string Sounds = "Sounds/";
}
