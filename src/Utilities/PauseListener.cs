/*
 * Relays HApi pause events with their flag and continue events as false to the registered actions,
 * only while the Core singleton reports gameplay.
 */
using HFramework.API;
using Planes.CoreModules;
using UnityEngine;
using UnityEngine.Events;

namespace Planes.Utilities {

public class PauseListener : MonoBehaviour {
  private UnityAction<bool> onPauseAction;

  private void OnEnable() {
    HApi.OnGamePause += OnPause;
    HApi.OnGameContinue += OnContinue;
  }

  public void AddPauseAction(UnityAction<bool> action) {
    onPauseAction += action;
  }

  /// <summary>
  /// Continue events carry no flag, so registered actions receive them as an unpause.
  /// </summary>
  private void OnContinue() {
    OnPause(false);
  }

  private void OnPause(bool isGameplayPaused) {
    if (onPauseAction != null && PlanesSingleton<Core>.Instance.IsInGameplay) {
      onPauseAction.Invoke(isGameplayPaused);
    }
  }

  private void OnDisable() {
    HApi.OnGamePause -= OnPause;
    HApi.OnGameContinue -= OnContinue;
  }

}

}
