/*
 * Defines the kinds of achievement the game can unlock, and a component that tags a scene object
 * with one kind plus an identifier for each store, filled in through the Unity inspector.
 */
using UnityEngine;

/// <summary>
/// Members take implicit integer values in declaration order, so inserting or reordering entries
/// shifts the number of every later member.
/// </summary>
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
  VoyagerAchievement,
  CutSceneLegacy,
  CutSceneNightBeacon,
  CutSceneSOS,
  CutSceneBackHome,
  CutSceneNewEarth,
  ReachStar10,
  ReachStar30,
  ReachStar80,
  ReachStar120,
  ReachStar140,
  ReachLastStar,
  EnterBlackHoleSystem,
  Synergie,
  RepairWithOmega,
  FullPerformance,
  FullEcosystem,
  FullResistance,
  ReadLog20,
  EquipmentDestroyed,
  GetOmega,
  DrillGarden,
  MeetFirstAlien,
  Meet5Aliens,
  Meet10Aliens,
  Meet15Aliens,
  Meet20Aliens,
  FoundArtefeact,
  ProbeAStarForFuel,
  ScanAPlanet,
  TravelThroughWormhole,
  OrbitABlackHole,
  OrbitAStar,
  UseLifeSeed,
  CleanEnemySystem,
  BoardSpaceShip,
  BoardEnemySpaceShip,
  BoardCubeSpaceShip,
  BoardDisqueSpaceShip,
  FoundArcheSpaceShip,
  FoundCroissantSpaceShip,
  JettisonHumans,
  DismantleSpaceFolder,
  EnterSpaceStation
}

public class Achievement : MonoBehaviour {
  public AchievementType Type;
  public string GoogleID;
  public string AppleID = "YOUR_APPLE_ACHIEVEMENT_ID";
}
