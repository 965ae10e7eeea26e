/*
 * Result of getProgress: a cleared flag, a 0–1 fraction and display text.
 */
using System;

public class AchievementProgress
{
    public bool IsCleared { get; set; }
    public float Progress { get; set; }
    public string ProgressDisplay { get; set; }
}
