using UnityEngine;

/// <summary>
/// On a battle scene's "UI", beside the mode's UI controller: the HUD panels the battle code
/// reaches.
/// </summary>
public class UIControllerExtend : MonoBehaviour
{
    public GameObject abiltyPanel;
    public GameObject baseAbilityPanel;
    public GameObject restorePanel;
    /// <summary>Carries the FirePanel component that abilities swap for their own.</summary>
    public GameObject firePanel;
    public GameObject battleSkillInfoPanel;
}
