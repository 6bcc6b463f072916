using UnityEngine;
using UnityEngine.UI;
using NordaVel;
using Race;

/// <summary>
/// Handles the behaviour for the Pause Menu popup screen
/// </summary>
public class PauseMenuBehaviour : NordaVel.Engine.BaseBehaviour 
{
    public Canvas canvas;
    public LoaderBehaviour loader;
    public RaceStateMachineBehaviour machine;
    public GameObject menuScreen;
    public Button optionsButton;

    MultiplayerGameState multiplayer;

    /// <summary>
    /// Sets dependencies
    /// </summary>
    protected override void Awake()
    {
        multiplayer = NordaVel.Engine.Singleton<MultiplayerGameState>.GetInstance();
        base.Awake();
    }

    /// <summary>
    /// Checks dependencies
    /// </summary>
    protected override void CheckDependencies()
    {
        base.CheckDependencies();
        IsAssigned(canvas);
        IsAssigned(loader);
        IsAssigned(machine);
        IsAssigned(menuScreen);
        IsAssigned(optionsButton);
        IsAssigned(multiplayer);
    }

    void Start()
    {
        this.HidePauseMenu();
    }

	void TogglePauseMenu(bool show)
    {
        menuScreen.SetActive(show);

        // "Soft pauses" the race
        Time.timeScale = show ? 0 : 1;

        // Same for the audio
        AudioListener.pause = show ? true : false;
    }

    // Shows pause menu
    public void ShowPauseMenu()
    {
        // Scales the canvas to adjust in large screens
        // http://answers.unity3d.com/questions/655520/canvas-scaler-and-screen-edges.html
        // Resize resulution in resolutions bigger than 1280
        // Dont resize in resolutions smaller than 800
        if(Screen.width > 1280)
        {
            canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2 (800,600);
			canvas.GetComponent<CanvasScaler>().enabled = false;
			canvas.GetComponent<CanvasScaler>().enabled = true;
        }else if(Screen.width >= 800 )
        {
			// Screens narrower than 800 keep the scaler in whatever state it was in.
			canvas.GetComponent<CanvasScaler>().enabled = true;
        }
        
        TogglePauseMenu(true);
    }

    public void HidePauseMenu()
    {
        //Scales the canvas back to the initial resolution after the adjust
        if(Screen.width > 1280)
        {
            // 1280x768 is the reference resolution restored after the 800x600 used by the pause
            // menu.
            canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2 (1280,768);
        }else if (Screen.width >= 800 )
        {
			canvas.GetComponent<CanvasScaler>().enabled = false;	
        }
        
        TogglePauseMenu(false);
    }

    /// <summary>
    /// Called when the leaderboard button is pressed. 
    /// Depending on the type of race, it shows the global leaderboard or the multiplayer tab of the lobby
    /// </summary>
    public void Leaderboards()
    {
        // A loaded multiplayer track means this is a multiplayer race.
        if (multiplayer.IsTrackLoaded())
        {
            machine.Trigger("Lobby");
        }
        else
        {
            machine.Trigger("GlobalLeaderboard");
        }
    }

	public void RestartRace()
    {
        if(multiplayer.IsTrackLoaded())
        {
            // A multiplayer race reloads straight away; a single player race may show an ad first.
            loader.Reload();
		}else
        {
			loader.ReloadAfterAd();
        } 
    }
    
	public void QuitRace()
    {
        if(multiplayer.IsTrackLoaded())
        {
        	// The loaded flag is cleared so the main menu does not treat the next race as
        	// multiplayer.
        	multiplayer.SetTrackLoaded(false);
        }
		loader.LoadLevelAfterAd("MainMenu");
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
