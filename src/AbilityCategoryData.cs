using System.Collections.Generic;

/// <summary>
/// An ability category (Data/AbilityCategoryData.json): its name, icon and trigger, and the Ability
/// subclass that carries it out. The values of each level are in AbilityData.
/// </summary>
public class AbilityCategoryData
{
    public int ID;
    public string Title;
    public string Description;
    /// <summary>Resources path of the skill icon.</summary>
    public string PicName;
    /// <summary>A TriggerScene value.</summary>
    public int TriggerScene;
    /// <summary>Name of the Ability subclass in BelvoTix that Ability.getSingle builds.</summary>
    public string ClassName;
    public List<ParameterAttribute> ParameterAttributes;
}
