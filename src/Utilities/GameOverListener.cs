/*
 * Passes the core's gameplay-lost event to actions added through AddGameOverAction, and stays
 * subscribed only while this component is enabled.
 */
using UnityEngine;
using UnityEngine.Events;
using Planes.CoreModules;

namespace Planes.Utilities
{
    public class GameOverListener : MonoBehaviour
    {
        UnityAction onGameOverAction;
        private void OnEnable()
        {
            Core.OnGameplayLost += OnGameplayLost;
        }

        public void AddGameOverAction(UnityAction action) => onGameOverAction += action;

        void OnGameplayLost()
        {
            if (onGameOverAction != null)
                onGameOverAction();
        }

        private void OnDisable()
        {
            // Unsubscribes only while the core singleton instance still exists.
            if(PlanesSingleton<Core>.Instance != null)
                Core.OnGameplayLost -= OnGameplayLost;
        }

    }
}
