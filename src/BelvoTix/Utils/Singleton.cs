/*
 * Generic MonoBehaviour singleton base. The first instance to run Awake takes s_instance, any
 * later instance destroys its own GameObject, and OnDestroy clears the slot only when the
 * registered instance goes away.
 */
using UnityEngine;

namespace BelvoTix.Utils
{
    public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        private static T s_instance;

        public static T s_Instance
        {
            get
            {
                return s_instance;
            }
            // Subclasses can replace the instance directly, which skips the duplicate check in
            // Awake.
            protected set
            {
                s_instance = value;
            }
        }

        public static bool s_InstanceExists
        {
            get
            {
                return s_instance != null;
            }
        }

        protected virtual void Awake()
        {
            if (s_instance != null)
            {
                // This destroys the whole GameObject of the duplicate, not just the component, so
                // its other components are removed too.
                Destroy(gameObject);
                return;
            }

            s_instance = (T)this;
        }

        protected virtual void OnDestroy()
        {
            // A destroyed duplicate is not the stored instance, so it leaves the registered one in
            // place.
            if (s_instance == this)
            {
                s_instance = null;
            }
        }
    }
}

namespace Tanks.Utilities
{
    /// <summary>
    /// The name the Tanks sample classes use for the singleton base above.
    /// </summary>
    public abstract class Singleton<T> : BelvoTix.Utils.Singleton<T> where T : Singleton<T>
    {
    }
}
