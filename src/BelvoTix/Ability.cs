using System;
using System.Linq;

namespace BelvoTix
{
    /// <summary>
    /// Base of every skill. A subclass overrides execute() for a cast and execute(targets) for a
    /// hit; getSingle builds the subclass of a category with the values of one level.
    /// </summary>
    public class Ability
    {
        public AbilityCategory AbilityCategory;
        /// <summary>The level's values from AbilityData, in the order each subclass reads them.</summary>
        public object[] Params;
        /// <summary>The unit that owns and casts the ability.</summary>
        public Unit ReleaseUnit;
        /// <summary>Time.time of the last cast; 0 means never cast.</summary>
        public float ReleaseTime;
        /// <summary>Seconds to wait after a cast before the next one.</summary>
        public float CoolingTime;
        public string Description;

        public virtual void execute()
        {
        }

        public virtual void execute(params object[] targets)
        {
        }

        /// <summary>
        /// Undoes what a cast left behind once it has been used up (the swapped fire panels).
        /// </summary>
        public virtual void RemoveAbilityEffect()
        {
        }

        public static Ability getSingle(int categoryID, int level)
        {
            return getSingle(categoryID, level, true);
        }

        /// <summary>
        /// Builds the ability of a category at a level (1 to 3). For a computer tank (isPlayer
        /// false), which has no button to press, an ability cast by button is cast instead when
        /// it picks a target (GoalGet).
        /// </summary>
        public static Ability getSingle(int categoryID, int level, bool isPlayer)
        {
            AbilityCategoryData categoryData = GameData.getSingleData<AbilityCategoryData>(categoryID);
            AbilityData data = GameData.getAllData<AbilityData>().First(a => a.AbilityCategoryID == categoryID && a.Level == level);

            Ability ability = (Ability)Activator.CreateInstance(Type.GetType(typeof(Ability).Namespace + "." + categoryData.ClassName));
            ability.AbilityCategory = AbilityCategory.getSingle(categoryID);
            ability.Params = data.Params.Cast<object>().ToArray();
            ability.CoolingTime = data.CoolingTime;
            ability.Description = data.Description;
            if (!isPlayer && ability.AbilityCategory.TriggerScene == TriggerScene.即时触发)
            {
                ability.AbilityCategory.TriggerScene = TriggerScene.GoalGet;
            }
            return ability;
        }
    }
}
