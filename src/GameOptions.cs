/*
 * Stores graphics, audio and control choices as a serializable, saveable object. LowSettings and
 * HighSettings start from Defaults and override only antialiasing, texture quality, shadows and
 * details. Each Update method changes one value, then calls ApplyOptions, which pushes just
 * antialiasing, texture limit and volume to Unity. The small static classes after it name the
 * values these fields take.
 */
using System;
using UnityEngine;

[Serializable]
public class GameOptions : ISaveable, ICloneable {
	public int antialiasing { get; private set; }
  public int textureQuality { get; private set; }
  public int shadows { get; private set; }
  public int details { get; private set; }
  public float volume { get; private set; }
  public float sensitivity { get; private set; }
  public int cameraTilt { get; private set; }
  public int speedUnit { get; private set; }
  public ControlsScheme controlsScheme { get; private set; }
  /// <summary>
  /// NonSerialized keeps the delegate out of serialization, so a deserialized instance has no
  /// subscribers.
  /// </summary>
  [NonSerialized]
  public System.Action OnOptionsApply;

  public GameOptions(
    int antialiasing,
    int textureQuality,
    int shadows,
    int details,
    float volume,
    float sensitivity,
    ControlsScheme controlsScheme,
    int cameraTilt,
    int speedUnit
  ) {
    this.antialiasing = antialiasing;
    this.textureQuality = textureQuality;
    this.shadows = shadows;
    this.details = details;
    this.volume = volume;
    this.controlsScheme = controlsScheme;
    this.sensitivity = sensitivity;
    this.cameraTilt = cameraTilt;
    this.speedUnit = speedUnit;
  }

  /// <summary>
  /// Arguments follow the constructor's order, where controlsScheme comes before cameraTilt;
  /// details is 1 and speedUnit is 0.
  /// </summary>
  public static GameOptions Defaults() {
    return new GameOptions(
      Antialiasing.Off,
      TextureQuality.FullSize,
      ShadowsSetting.Off,
      1,
      Volume.Full,
      Sensitivity.Half,
      ControlsScheme.TiltControls,
      CameraTiltSetting.On,
      0
    );
  }

  /// <summary>
  /// Volume, sensitivity, controls, camera tilt and speed unit keep their Defaults values; only the
  /// four graphics fields change.
  /// </summary>
  public static GameOptions LowSettings() {
    GameOptions settings = Defaults();
    settings.antialiasing = Antialiasing.Off;
    settings.textureQuality = TextureQuality.HalfSize;
    settings.shadows = ShadowsSetting.Off;
    settings.details = 0;
    return settings;
  }

  /// <summary>
  /// Differs from LowSettings only in antialiasing 4 instead of 0, full-size instead of half-size
  /// textures and details 1; shadows stay off in both.
  /// </summary>
  public static GameOptions HighSettings() {
    GameOptions settings = Defaults();
    settings.antialiasing = Antialiasing.Medium;
    settings.textureQuality = TextureQuality.FullSize;
    settings.shadows = ShadowsSetting.Off;
    settings.details = 1;
    return settings;
  }

  public void ApplyOptions() {
    // The Antialiasing values 0, 2, 4 and 8 are the sample counts Unity accepts here, and the
    // Volume values stay in AudioListener's 0 to 1 range.
    QualitySettings.antiAliasing = antialiasing;
    QualitySettings.masterTextureLimit = textureQuality;
    AudioListener.volume = volume;
  }

  public void UpdateAntialiasing(int antialiasing) {
    this.antialiasing = antialiasing;
    ApplyOptions();
  }
  public void UpdateTextureQuality(int quality) {
    this.textureQuality = quality;
    ApplyOptions();
  }
  /// <summary>
  /// Shadows, details, sensitivity, controls scheme, camera tilt and speed unit reach no engine
  /// setting in ApplyOptions, so their Update methods store the value and re-push only the three
  /// applied ones.
  /// </summary>
  public void UpdateShadows(int shadows) {
    this.shadows = shadows;
    ApplyOptions();
  }
  public void UpdateDetails(int details) {
    this.details = details;
    ApplyOptions();
  }
  public void UpdateVolume(float volume) {
    this.volume = volume;
    ApplyOptions();
  }
  public void UpdateSensitivity(float sensitivity) {
    this.sensitivity = sensitivity;
    ApplyOptions();
  }
  public void UpdateControlsScheme(ControlsScheme controlsScheme) {
    this.controlsScheme = controlsScheme;
    ApplyOptions();
  }
  public void UpdateCameraTilt(int cameraTilt) {
    this.cameraTilt = cameraTilt;
    ApplyOptions();
  }
  public void UpdateSpeedUnit(int speedUnit) {
    this.speedUnit = speedUnit;
    ApplyOptions();
  }

  /// <summary>
  /// Every instance returns the same fixed identifier.
  /// </summary>
  public string GetObjectId() {
    return "gameOptions";
  }

  /// <summary>
  /// MemberwiseClone also copies the OnOptionsApply delegate reference, so a clone invokes the same
  /// subscribers.
  /// </summary>
  public object Clone() {
    return this.MemberwiseClone(); // It's shallow copy, but it fits us for now
  }
}

public class TextureQuality {
  // 0 is the highest (full size), 1 is half size, 2 is quarter size, and 3 is eighth size. 
  public static int FullSize = 0;
  public static int HalfSize = 1;
  public static int QuarterSize = 2;
  public static int EighthSize = 3;
}

public class Antialiasing {
  public static int Off = 0;
  public static int Low = 2;
  public static int Medium = 4;
  public static int High = 8;
}

public class ShadowsSetting {
  public static int Off = 0;
  public static int On = 1;
}

public class Volume {
  public static float Off = 0f;
  public static float Full = 1f;
  public static float Half = 0.5f;
  public static float Quarter = 0.25f;
}

public class Sensitivity {
  public static float Off = 0.0f;
  public static float Full = 1.0f;
  public static float Half = 0.5f;
}

public class CameraTiltSetting {
  public static int Off = 0;
  public static int On = 1;
}
