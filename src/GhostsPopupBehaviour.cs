/*
 * Edits the ghost flags of a cloned GameplayOptions through four checkboxes and writes them back
 * on close. Open must run before Close, since it sets the clone and the GhostSetting wrapper that
 * the checkbox listeners change. Close copies the bitmask into the clone, makes the clone the
 * global gameplay options and saves it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GhostsPopupBehaviour : MonoBehaviour {
  public CheckboxBehaviour personalBest;
  public CheckboxBehaviour nationalRecord;
  public CheckboxBehaviour worldRecord;
  public CheckboxBehaviour nextTrophy;
  private GameplayOptions gameplay;
  private GhostSetting ghostSettings;

  public void Open(TrackTime personalBest) {
    gameplay = (GameplayOptions) GameSettings.settings.Gameplay.Clone();
    ghostSettings = new GhostSetting(gameplay.ghosts);
    // Without a personal best the box cannot be toggled, but its stored flag is still shown and
    // saved unchanged.
    this.personalBest.interactable = !personalBest.IsEmpty();
    InitializeCheckbox(this.personalBest, ghostSettings.PersonalBest(), SetPersonalBest);
    InitializeCheckbox(nationalRecord, ghostSettings.NationalRecord(), SetNationalRecord);
    InitializeCheckbox(worldRecord, ghostSettings.WorldRecord(), SetWorldRecord);
    InitializeCheckbox(nextTrophy, ghostSettings.NextTrophy(), SetNextTrophy);
  }

  public void Close() {
    SaveGhosts();
  }

  private void InitializeCheckbox(CheckboxBehaviour checkbox, bool value, UnityEngine.Events.UnityAction<bool> changeListener) {
    checkbox.initialValue = value;
    // Clearing first keeps repeated Open calls from adding the same listener again.
    checkbox.OnChange.RemoveAllListeners();
    checkbox.OnChange.AddListener(changeListener);
  }

  public void SetPersonalBest(bool flag) {
    ghostSettings.SetPersonalBest(flag);
  }

  public void SetNationalRecord(bool flag) {
    ghostSettings.SetNationalRecord(flag);
  }

  public void SetWorldRecord(bool flag) {
    ghostSettings.SetWorldRecord(flag);
  }

  public void SetNextTrophy(bool flag) {
    ghostSettings.SetNextTrophy(flag);
  }

  public void SaveGhosts() {
    gameplay.ghosts = ghostSettings.value;
    GameSettings.settings.Gameplay = gameplay;
    GameSettings.settings.save(gameplay);
  }
}
