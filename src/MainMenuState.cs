/*
 * Main menu state; it keeps the default header and footer heights and only names its content.
 */
using UnityEngine;

public class MainMenuState : MenuScreenState {
    public MainMenuState() {
        contentName = "MainMenu";
    }
}
