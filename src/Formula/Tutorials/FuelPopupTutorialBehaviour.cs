/*
 * Shows a tooltip on the fuel header button and marks the fuel popup tutorial done on the first
 * click. Start creates the tooltip only when the button is enabled, and OnEnable rebinds the click
 * on later enables while the tooltip exists. Completion destroys the tooltip, may start the free
 * fuel countdown and persists the player.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Formula.Tutorials {
  public class FuelPopupTutorialBehaviour : MonoBehaviour {
    public TooltipBehaviour tooltipPrefab;
    public PlayerBehaviour player;
    public string text;
    public ushort tutorialCountdown;

    private Button button;
    private NordaVel.FuelState fuelState;
    private TooltipBehaviour tooltip;
    private NordaVel.FuelHeaderButtonBehaviour fuel;

    protected void Awake() {
      button = GetComponent<Button>();
      fuel = GetComponent<NordaVel.FuelHeaderButtonBehaviour>();
      fuelState = NordaVel.FuelState.GetInstance();
    }

    public void Start() {
      if (null == tooltip && fuel.IsButtonEnabled()) {
        CreateTooltip();
        BindCompletion();
      }
    }

    public void OnEnable() {
      // A destroyed tooltip compares equal to null in Unity, so once OnCompleted has run, later
      // enables bind nothing.
      if (null != tooltip) {
        BindCompletion();
      }
    }

    protected void CreateTooltip() {
      tooltip = Instantiate(tooltipPrefab);
      tooltip.SetText(text);
      tooltip.transform.SetParent(button.transform);
      tooltip.transform.localScale = Vector3.one;
    }

    protected void BindCompletion() {
      // When FuelPopup() returns true, the tooltip is not activated and no listener is added.
      if (player.tutorial.FuelPopup()) { return; }
      tooltip.gameObject.SetActive(true);
      // OnEnable calls this again on each enable, and AddListener does not deduplicate, so the
      // earlier listener is removed first.
      button.onClick.RemoveListener(OnCompleted);
      button.onClick.AddListener(OnCompleted);
    }

    public void OnCompleted() {
      Destroy(tooltip.gameObject);
      button.onClick.RemoveListener(OnCompleted);
      // The countdown is set only when free fuel is ready now, using the current real time since
      // startup.
      if (fuelState.IsFreeFuelReady()) {
        fuelState.SetFreeAfter(tutorialCountdown, Time.realtimeSinceStartup);
      }
      player.tutorial.FuelPopupCompleted();
      player.Persist();
    }
  }
}
