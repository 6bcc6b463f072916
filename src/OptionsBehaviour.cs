using UnityEngine;

/// <summary>
/// Handles the behaviour for the Options popup screen
/// </summary>
public class OptionsBehaviour : MonoBehaviour
{
    private GameOptions options;

    // Controls
    AntialiasingOptionBehaviour antialiasingControl;
    TexturesOptionBehaviour texturesControl;
    ShadowsOptionBehaviour shadowsControl;
    LevelOfDetailsOptionBehaviour detailsControl;
    SoundOptionBehaviour soundControl;
    SensitivityOptionBehaviour sensitivityControl;
    ControlsSchemeBehaviour controlsSchemeControl;
    CameraTiltOptionBehaviour cameraTiltControl;
    SpeedUnityOptionBehaviour speedUnitControl;

    bool started;

    /// <summary>
    /// Called from Unity
    /// </summary>
    void Awake()
    {
        // Components
        TabsBehaviour tabs = this.GetComponentInChildren<TabsBehaviour>();

        // Needed to allow Start() to run on all tabs
        // http://answers.unity3d.com/questions/8890/scripts-on-inactive-gameobjects.html#answer-9135
        tabs.ActivateAll();

        // Options are read here so Start can configure the controls even if OnEnable ran before
        // the tabs were ready.
        options = GetGameOptions();

        // Controls
        antialiasingControl = this.GetComponentInChildren<AntialiasingOptionBehaviour>();
        texturesControl = this.GetComponentInChildren<TexturesOptionBehaviour>();
        shadowsControl = this.GetComponentInChildren<ShadowsOptionBehaviour>();
        detailsControl = this.GetComponentInChildren<LevelOfDetailsOptionBehaviour>();
        soundControl = this.GetComponentInChildren<SoundOptionBehaviour>();
        sensitivityControl = this.GetComponentInChildren<SensitivityOptionBehaviour>();
        controlsSchemeControl = this.GetComponentInChildren<ControlsSchemeBehaviour>();
        cameraTiltControl = this.GetComponentInChildren<CameraTiltOptionBehaviour>();
        speedUnitControl = this.GetComponentInChildren<SpeedUnityOptionBehaviour>();

        // Tab 0 is shown only after all tabs were activated and their controls found.
        tabs.ChangeTab(0);
    }

    /// <summary>
    /// Called from Unity
    /// </summary>
    void Start()
    {
        // Configure antialiasing control to start listening to control updates instead of a specific button
        antialiasingControl.OnValueUpdated = AntialiasingUpdated;
        // The handler is assigned before SetValue, so setting the starting value may already write
        // to the cloned options.
        antialiasingControl.SetValue(options.antialiasing);

        // Configure texture quality control
        texturesControl.OnValueUpdated = TextureQualityUpdated;
        texturesControl.SetValue(options.textureQuality);

        // Configure shadows control
        shadowsControl.OnValueUpdated = ShadowsUpdated;
        shadowsControl.SetValue(options.shadows);

        // Configure details control
        detailsControl.OnValueUpdated = DetailsUpdated;
        detailsControl.SetValue(options.details);

        // Configure sound control
        soundControl.OnValueUpdated = SoundLevelUpdated;
        soundControl.SetValue(options.volume);

        // Configure Sensitivity control
        sensitivityControl.OnValueUpdated = SensitivityUpdated;
        sensitivityControl.SetValue(options.sensitivity);

        // Configure Controls Schme control
        controlsSchemeControl.OnValueUpdated = ControlsSchemeUpdated;
        controlsSchemeControl.SetValue(options.controlsScheme);

        // Configure Camera Tilt control
        cameraTiltControl.OnValueUpdated = CameraTiltUpdated;
        cameraTiltControl.SetValue(options.cameraTilt);

        // Configure Speed Unity control
        speedUnitControl.OnValueUpdated = SpeedUnitUpdate;
        speedUnitControl.SetValue(options.speedUnit);

        // If it has started, reset checkboxes
        started = true;    
    }

    /// <summary>
    /// Called from Unity. Updates the checkboxes UI
    /// </summary>
    public void OnEnable()
    {
        // Get a new copy
        options = GetGameOptions();

        // On the first enable this is false because Start has not run, and Start sets the values
        // itself.
        if (started)
        {
            // Set the options chosen
            antialiasingControl.SetValue(options.antialiasing);
            texturesControl.SetValue(options.textureQuality);
            shadowsControl.SetValue(options.shadows);
            detailsControl.SetValue(options.details);
            soundControl.SetValue(options.volume);
            sensitivityControl.SetValue(options.sensitivity);
            controlsSchemeControl.SetValue(options.controlsScheme);
            cameraTiltControl.SetValue(options.cameraTilt);
            speedUnitControl.SetValue(options.speedUnit);
        }
    }

    /// <summary>
    /// Clones the current game options. Since it is used for temporal values, should not overwrite them
    /// </summary>
    /// <returns>The game options.</returns>
    GameOptions GetGameOptions()
    {
        // Working on a clone means edits only reach GameSettings when Save runs.
        return(GameOptions) GameSettings.settings.Options.Clone();
    }

    /// <summary>
    /// Called when antialiasing value is updated
    /// </summary>
    /// <param name="antialiasing">New antialiasing value</param>
    public void AntialiasingUpdated( int antialiasing )
    {
        options.UpdateAntialiasing( antialiasing );
    }

    /// <summary>
    /// Called when texture quality value is updated
    /// </summary>
    /// <param name="texureQuality">New texture quality value</param>
    public void TextureQualityUpdated( int quality )
    {
        options.UpdateTextureQuality( quality );
    }

    /// <summary>
    /// Called when shadows value is updated
    /// </summary>
    /// <param name="shadows">New shadows value</param>
    public void ShadowsUpdated( int shadows )
    {
        options.UpdateShadows( shadows );
    }

    /// <summary>
    /// Called when details value is updated
    /// </summary>
    /// <param name="details">New details value</param>
    public void DetailsUpdated( int details )
    {
        options.UpdateDetails( details );
    }

    /// <summary>
    /// Called when sound level slider is updated
    /// </summary>
    /// <param name="volume">Volume value. Slider updated value</param>
    public void SoundLevelUpdated(float volume)
    {
        options.UpdateVolume(volume);
    }

    /// <summary>
    /// Called when sensitivity slider is updated
    /// </summary>
    /// <param name="sensitivity">Sensitivity of the car control</param>
    public void SensitivityUpdated(float sensitivity)
    {
        options.UpdateSensitivity(sensitivity);
    }

    /// <summary>
    /// Called when the controls type is updated
    /// </summary>
    /// <param name="controlsScheme">Controls scheme.</param>
    public void ControlsSchemeUpdated(ControlsScheme controlsScheme)
    {
        options.UpdateControlsScheme(controlsScheme);
    }

    /// <summary>
    /// Called when the camera tilt config is updated
    /// </summary>
    public void CameraTiltUpdated(int cameraTilt)
    {
        options.UpdateCameraTilt(cameraTilt);
    }

    public void SpeedUnitUpdate(int speedUnit)
    {
        options.UpdateSpeedUnit(speedUnit);
    }

    /// <summary>
    /// Called when save button is pressed
    /// </summary>
    public void Save()
    {
        // Save locally
        GameSettings.settings.Options = options;
        // The options are saved after they are assigned, so the callback below reads the newly
        // saved object.
        GameSettings.settings.save(options);

        // Run callback
        if (null != GameSettings.settings.Options.OnOptionsApply)
        {
            // OnOptionsApply is read from the new options object, so a handler attached only to
            // the old options is not called.
            GameSettings.settings.Options.OnOptionsApply();
        }
    }
}
