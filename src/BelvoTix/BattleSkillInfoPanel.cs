/*
 * Holds the title and description texts that AbilityItemPanel.updateText fills.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    public class BattleSkillInfoPanel : MonoBehaviour
    {
        public Text txtTitle;
        public Text txtDes;
    }
}
