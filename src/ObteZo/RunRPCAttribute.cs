using System;

namespace ObteZo
{
    /// <summary>
    /// Marks a method that other clients call through RangerView.RPC. RangerHandle dispatches by method
    /// name, so methods sent without the mark (Tank.RefreshLevelText, RefreshExperienceBar) run too.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RunRPCAttribute : Attribute
    {
    }
}
