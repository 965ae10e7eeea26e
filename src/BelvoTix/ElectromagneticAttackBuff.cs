/*
 * While active, shows a fire-suppression effect on a tank and swaps the FirePanel component on the
 * UI's fire panel for a FirePanelElectromagneticAttack carrying hurt; removal reverses both. The
 * panel is found by searching the scene for a UIControllerExtend on each call. The panel is left
 * alone when that controller or its firePanel is missing. ToStuct and Init carry timing, ability
 * category and PropID, but no parameters.
 */
using UnityEngine;

namespace BelvoTix
{
    public class ElectromagneticAttackBuff : Buff
    {
        public int hurt;
        public float time;

        public ElectromagneticAttackBuff()
        {

        }


        public override void execute(Unit unit)
        {
            if (unit is Tank)
            {
                unit.GetComponent<TankFX>().ShowFX(FX.FireSuppression);
            }
            UIControllerExtend controller = GameObject.FindObjectOfType<UIControllerExtend>();
            if (controller != null && controller.firePanel != null)
            {
                FirePanel oldDel = controller.firePanel.GetComponent<FirePanel>();
                if (oldDel != null)
                {
                    // Unity destroys components at the end of the frame, so the old and new
                    // components exist together until then.
                    GameObject.Destroy(oldDel);
                }
                // The buff's damage goes to the panel's shots.
                controller.firePanel.AddComponent<FirePanelElectromagneticAttack>().hurt = hurt;
            }
        }


        public override void removeFrom(Unit unit)
        {
            if (unit is Tank )
            {
                unit.GetComponent<TankFX>().HideFX(FX.FireSuppression);
            }
            UIControllerExtend controller = GameObject.FindObjectOfType<UIControllerExtend>();
            if (controller != null && controller.firePanel != null)
            {
                FirePanelElectromagneticAttack oldDel = controller.firePanel.GetComponent<FirePanelElectromagneticAttack>();
                if (oldDel != null)
                {
                    GameObject.Destroy(oldDel);
                }
                // A fresh FirePanel is added even when no FirePanelElectromagneticAttack was
                // found.
                controller.firePanel.AddComponent<FirePanel>();
            }
        }


        public override BuffStuct ToStuct()
        {
            BuffStuct buffStuct = new BuffStuct();
            buffStuct.BuffCategory = BuffCategory.ElectromagneticAttackBuff;
            buffStuct.KeepTime = (EndTime - Time.time);
            buffStuct.ExecuteCategory = ExecuteCategory;
            if (Ability != null)
            {
                buffStuct.AbilityCategoryID = Ability.AbilityCategory.ID;
            }
            buffStuct.PropID = PropID;
            // No param is written, so Init leaves hurt and time as they are.
            return buffStuct;
        }

        public override void Init(BuffStuct buffStuct)
        {
            EndTime = buffStuct.KeepTime + Time.time;
            ExecuteCategory = buffStuct.ExecuteCategory;

            if (buffStuct.AbilityCategoryID > 0)
            {
                // The rebuilt Ability is a stub that holds only the category ID.
                Ability = new Ability();
                AbilityCategory abilityCategory = new AbilityCategory();
                abilityCategory.ID = buffStuct.AbilityCategoryID;
                Ability.AbilityCategory = abilityCategory;
            }
            PropID = buffStuct.PropID;
        }

    }
}
