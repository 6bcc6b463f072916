/*
 * Controls a menu screen's parts through a MenuScreen made in Awake, which lays out the header,
 * content and footer. It shows one content screen by name and toggles the header and the button
 * sets.
 */
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;

public class MenuScreenBehaviour : MonoBehaviour {
    private MenuScreen screen;

    public List<GameObject> screens;

    public Transform header;

    public Transform content;

    public Transform footer;

    public Button backButton;

    public Button acceptButton;

    public List<Button> buttons;

    private void Awake() {
        screen = new MenuScreen(transform, header, content, footer);
    }

    /// <summary>
    /// Returns T from the first screen carrying that component. At least one screen must have it,
    /// since Find otherwise yields null before GetComponent is called.
    /// </summary>
    public T GetScreen<T>() {
        return screens.Find(x => (null != x.GetComponent<T>())).GetComponent<T>();
    }

    /// <summary>
    /// Every screen is deactivated except the one named changeTo, so an unknown name hides them
    /// all.
    /// </summary>
    public void ChangeContent(string changeTo) {
        foreach (GameObject screen in screens) {
            screen.SetActive(screen.name == changeTo);
        }
    }

    public void ShowHeader() {
        ToggleHeader(true);
    }

    public void HideHeader() {
        ToggleHeader(false);
    }

    protected void ToggleHeader(bool show) {
        header.gameObject.SetActive(show);
    }

    public void SetProportions(float headerHeight, float footerHeight) {
        screen.layout(headerHeight, footerHeight);
    }

    public void SetButtons(bool backButton, bool acceptButton) {
        this.backButton.gameObject.SetActive(backButton);
        this.acceptButton.gameObject.SetActive(acceptButton);
    }

    public void SetRaceStatsButtons(List<string> buttons) {
        foreach (Button button in this.buttons) {
            button.gameObject.SetActive(buttons.Contains(button.name));
        }
    }
}
