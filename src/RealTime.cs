using UnityEngine;

/// <summary>
/// Clock that ignores Time.timeScale, so delays keep running while the game is paused.
/// </summary>
public static class RealTime
{
    public static float deltaTime
    {
        get { return Time.unscaledDeltaTime; }
    }
}
