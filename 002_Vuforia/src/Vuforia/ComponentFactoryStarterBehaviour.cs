/*
 * Sets up the behaviour component factory when the component wakes. Awake uses reflection to list
 * the public and non-public instance methods declared on the runtime type. It invokes each one
 * tagged with FactorySetter as a parameterless delegate on this instance. The one tagged method
 * here installs a new VuforiaBehaviourComponentFactory as BehaviourComponentFactory.Instance.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;


namespace Vuforia
{
    /// <summary>
    /// Detects FactorySetter annotations and initialized the behavoiur component factory with this preset
    /// </summary>
    public class ComponentFactoryStarterBehaviour : MonoBehaviour
    {
        #region UNTIY_MONOBEHAVIOUR_METHODS

        void Awake()
        {
            var allMethods = GetType().GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic)
                .ToList();

            // DeclaredOnly skips inherited methods. A subclass scanned through GetType() only sees
            // tagged methods declared on the subclass itself.
            allMethods.AddRange(GetType().GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public));

            foreach (var method in allMethods)
            {
                foreach (var attribute in method.GetCustomAttributes(true))
                {
                    // A method carrying the attribute more than once is invoked once per
                    // attribute.
                    if (attribute is FactorySetter)
                    {
                        // A tagged method must take no parameters and return void, or
                        // CreateDelegate throws.
                        var action = Delegate.CreateDelegate(typeof(Action), this, method) as Action;

                        if (action != null)
                            action();
                    }
                }
            }
        }

        #endregion // UNTIY_MONOBEHAVIOUR_METHODS



        #region PRIVATE_METHODS

        [FactorySetter]
        private void SetBehaviourComponentFactory()
        {
            MyDebug.Log("Setting BehaviourComponentFactory");
            BehaviourComponentFactory.Instance = new VuforiaBehaviourComponentFactory();
        }

        #endregion // PRIVATE_METHODS
    }
}
