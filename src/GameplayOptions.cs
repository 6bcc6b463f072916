/*
 * Holds a camera index and a ghost bitmask as a serializable, saveable object; GhostSetting wraps
 * that mask for reading and toggling single bits. ApplyOptions pushes only the camera index, and
 * only when a CarCamerasController is present in the scene. CameraPosition names the camera
 * indices, and Defaults uses firstPerson.
 */
using System;
using UnityEngine;

[Serializable]
public class GameplayOptions : ISaveable, ICloneable {
  public int camera;
  public byte ghosts; // see GhostSetting

  public GameplayOptions(int camera, byte ghosts) {
    this.camera = camera;
    this.ghosts = ghosts;
  }

  public static GameplayOptions Defaults() {
    return new GameplayOptions(CameraPosition.firstPerson, GhostSetting.initial);
  }

  public void ApplyOptions() {
    // Without a CarCamerasController in the scene the find returns null, and the camera choice is
    // only stored.
    CarCamerasController carCamerasController = UnityEngine.Object.FindObjectOfType<CarCamerasController>();
    if (null != carCamerasController) {
      carCamerasController.SetCameraByIndex(camera);
    }
  }

  public void UpdateCamera(int camera) {
    this.camera = camera;
    ApplyOptions();
  }

  public string GetObjectId() {
    return "gameplayOptions";
  }

  /// <summary>
  /// Both fields are value types, so the clone shares no state with the original.
  /// </summary>
  public object Clone() {
    return this.MemberwiseClone(); // It's shallow copy, but it fits us for now
  }

  /// <summary>
  /// Returns a new wrapper over a copy of ghosts; changes made through it reach this object only
  /// when its value is written back.
  /// </summary>
  public GhostSetting GetGhostSetting() {
    return new GhostSetting(ghosts);
  }
}

public class GhostSetting {
  public byte value { get; private set; }
  public static byte off = 0;
  public static byte personalBest = 1;
  public static byte nationalRank = 2;
  public static byte worldRank = 4;
  public static byte nextTrophy = 8;
  /// <summary>
  /// All four flags set: 1 | 2 | 4 | 8 = 15.
  /// </summary>
  public static byte initial = 1 | 2 | 4 | 8;

  public GhostSetting(byte setting) {
    this.value = setting;
  }

  /// <summary>
  /// True only when every bit of type is set; for off, which is 0, it is always true.
  /// </summary>
  private bool IsSet(byte type) {
    return ((value & type) == type);
  }

  private void Set(byte type, bool flag) {
    if (flag) {
      value |= type;
    } else {
      // ~ promotes the byte to int, so the result is cast back: ~4 is -5, and (byte)-5 is 251,
      // which clears only the bit of value 4.
      value &= (byte) ~type;
    }
  }

  public bool PersonalBest() {
    return IsSet(GhostSetting.personalBest);
  }

  public void SetPersonalBest(bool flag) {
    Set(GhostSetting.personalBest, flag);
  }

  public bool NationalRecord() {
    return IsSet(GhostSetting.nationalRank);
  }

  public void SetNationalRecord(bool flag) {
    Set(GhostSetting.nationalRank, flag);
  }

  public bool WorldRecord() {
    return IsSet(GhostSetting.worldRank);
  }

  public void SetWorldRecord(bool flag) {
    Set(GhostSetting.worldRank, flag);
  }

  public bool NextTrophy() {
    return IsSet(GhostSetting.nextTrophy);
  }

  public void SetNextTrophy(bool flag) {
    Set(GhostSetting.nextTrophy, flag);
  }
}

public class CameraPosition {
  public static int behindPilot = 0;
  public static int firstPerson = 1;
  public static int underVehicle = 2;
  public static int behindVehicle = 3;
  public static int farBehindVehicle = 4;
}
