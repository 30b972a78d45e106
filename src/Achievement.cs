using UnityEngine;

public enum AchievementType {
  OpenBox,
  RevealArea,
  DiveIn,
  BringHome,
  KillOmega,
  TakeShelter,
  CutSceneStarKings,
  CutSceneFirstContact,
  CutSceneEternalQuest,
  LandPlanet,
  MakeItBig,
  Diplomacy,
  DepartProbeTen,
  DockStation,
  DiveInBlackHole,
  UnlockAbilities,
  VoyagerAchievement
}

/// <summary>
/// Per-platform IDs for one achievement type. AppleID keeps its default text unless it is set in
/// the inspector.
/// </summary>
public class Achievement : MonoBehaviour {
  public AchievementType Type;
  public string GoogleID;
  public string AppleID = "YOUR_APPLE_ACHIEVEMENT_ID";
}
