/*
 * Describes one kind of ability by its display text, picture name, triggering scene and parameter
 * attributes, filled from game data through getSingle.
 */
using System.Collections.Generic;
using UnityEngine;


// ************************************************************
/// <summary>
/// 能力类型
/// </summary>
// ************************************************************
public class AbilityCategory
{
    public int ID;
    public string Title;
    public string Description;
    public string PicName;

    public AbilityCategory()
    {

    }

    public TriggerScene TriggerScene
    {
        get; set;
    }

    public List<ParameterAttribute> ParameterAttributes
    {
        get; set;
    }

    /// <summary>
    /// Looks up the AbilityCategoryData record for ID and copies each field into a new instance,
    /// casting the stored trigger scene to the TriggerScene enum.
    /// </summary>
    public static AbilityCategory getSingle(int ID)
    {
        AbilityCategoryData abilityData = GameData.getSingleData<AbilityCategoryData>(ID);

        return new AbilityCategory
        {
            ID = abilityData.ID,
            Title = abilityData.Title,
            Description = abilityData.Description,
            PicName = abilityData.PicName,
            TriggerScene = (TriggerScene)abilityData.TriggerScene,
            ParameterAttributes = abilityData.ParameterAttributes,
        };
    }
}
