/*
 * Loads story text from JSON resource files under Text/ and turns it into Adventure objects or
 * single translated strings. Read draws an unused entry number, cuts that entry out of the whole
 * file by searching for marker strings, parses only that slice and builds choices and results from
 * it. The narrative readers share ReadText, which caches a parsed file in a static node between
 * calls. Returned texts go through the alien dictionary translation.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using Assets.Code.Model;


public static class AdventureReader {


  /// <summary>
  /// Pools of entry numbers not yet drawn, one per category; being static, they last for the whole
  /// run.
  /// </summary>
  private static List<int> ListLogsId = new List<int>();
  private static List<int> ListAdventuresId = new List<int>();
  private static List<int> ListTripReportsId = new List<int>();

  private const int countLogs = 100;
  private const int countAdventures = 126;
  private const int countTripReports = 51;


  public static Adventure ReadRandAdventure() {
    // A nonzero debug id forces the adventure file, and Read then replaces the drawn entry with
    // that id.
    if (DebugMode.Instance != null && DebugMode.Instance.NextAdventureId != 0) {
      return Read(AdventureType.Adventure, "adventures", ListAdventuresId, countAdventures);
    }
    // Rolls below 3 pick a log, rolls below 6 an adventure, and anything higher a trip report.
    int adventureType = Dice.Range(1, 9);
    if (adventureType < 3) {
      return Read(AdventureType.Log, "log", ListLogsId, countLogs);
    } else if (adventureType < 6) {
      return Read(AdventureType.Adventure, "adventures", ListAdventuresId, countAdventures);
    }
    return Read(AdventureType.TripReport, "tripReport", ListTripReportsId, countTripReports);
  }


  private static Adventure Read(AdventureType adventureType, string fileName, List<int> listId, int count) {
    // An empty pool is refilled with 1..count, so every entry is drawn once before any repeats.
    if (listId.Count == 0) {
      for (int i = 1; i <= count; i++) {
        listId.Add(i);
      }
    }

    string language = GameplayManager.Instance.Parameters.Language.ToString();
    // The drawn number leaves the pool even when a debug id overrides it below.
    int adventureIndex = Dice.Range(0, listId.Count);
    int adventureNumber = listId[adventureIndex];
    listId.RemoveAt(adventureIndex);

    if (DebugMode.Instance != null && DebugMode.Instance.NextAdventureId != 0) {
      adventureNumber = DebugMode.Instance.NextAdventureId;
    }

    string path = string.Format("Text/{0}", fileName);
    TextAsset textFile = Resources.Load<TextAsset>(path);
    string text = textFile.text;
    string adventureText = string.Empty;
    // Adventures are found by their id field: for entry 5 the slice runs from the text "id": 5 up
    // to just before "id": 6. The enum's zero value also takes this branch.
    if (adventureType == AdventureType.Adventure || adventureType == default(AdventureType)) {
      int indexStartAdventure = text.IndexOf("\"id\": " + adventureNumber);
      int indexEndAdventure = text.IndexOf("\"id\": " + (adventureNumber + 1));
      // The slice starts inside the object, so an opening brace is prepended. Everything after its
      // last closing brace, which is the separator and the start of the next object, is cut off so
      // the slice parses as one object.
      adventureText = "{" + text.Substring(indexStartAdventure, indexEndAdventure - indexStartAdventure - 1);
      int lastIndex = adventureText.LastIndexOf("}");
      adventureText = adventureText.Substring(0, lastIndex + 1);
    } else {
      int indexStartAdventure = 0;
      // Other files are indexed by position: the loop lands on the Nth "title": { marker, so entry
      // 3 starts at the third marker and ends before the fourth.
      for (int i = 0; i < adventureNumber; i++) {
        indexStartAdventure = text.IndexOf("\"title\": {", indexStartAdventure + 1);
      }

      int indexEndAdventure = 0;
      indexEndAdventure = text.IndexOf("\"title\": {", indexStartAdventure + 1);
      adventureText = "{" + text.Substring(indexStartAdventure, indexEndAdventure - indexStartAdventure - 1);
      int lastIndex = adventureText.LastIndexOf("}");
      adventureText = adventureText.Substring(0, lastIndex + 1);
    }

    JSONNode node = JSON.Parse(adventureText);

    Adventure adventure = new Adventure();
    adventure.Type = adventureType;
    adventure.Id = adventureNumber;
    adventure.Text = AlienDictionnary.Instance.TranslateGamePhrase(node["text"][language].Value);
    JSONNode choices = node["choices"];
    foreach (JSONNode nodeChoice in choices.Childs) {
      Choice choice = new Choice();
      // The condition pair is read only when the condition object has children; otherwise both
      // fields stay null.
      int conditionCount = nodeChoice["condition"].Count;
      if (conditionCount > 0) {
        choice.ConditionKey = nodeChoice["condition"]["key"].Value;
        choice.ConditionValue = nodeChoice["condition"]["value"].Value;
      }
      choice.ButtonText = nodeChoice["button"][language].Value;
      choice.ResultText = AlienDictionnary.Instance.TranslateGamePhrase(nodeChoice["text"][language]);
      ReadResults(choice, nodeChoice);
      adventure.ListChoices.Add(choice);
    }
    // Trip reports also get one extra choice built from the entry's top-level result list, with no
    // button text or condition.
    if (adventureType == AdventureType.TripReport) {
      Choice choice = new Choice();
      ReadResults(choice, node);
      adventure.ListChoices.Add(choice);
    }
    return adventure;
  }


  private static void ReadResults(Choice choice, JSONNode nodeChoice) {
    JSONNode results = nodeChoice["result"];
    foreach (JSONNode result in results.Childs) {
      Result r = new Result();
      r.Action = result["action"].Value;
      r.Key = result["key"].Value;
      r.Value = result["value"].Value;
      // A value given as an array keeps its first two items joined by a semicolon, so ["2", "5"]
      // becomes 2;5.
      if (result["value"].Count > 0) {
        r.Value = result["value"].AsArray[0].Value + ";" + result["value"].AsArray[1].Value;
      }
      choice.ListResults.Add(r);
    }
  }


  private static JSONNode _node;


  /// <summary>
  /// The file is parsed only at index 0 or when forced; later indices read the cached node, so a
  /// sequence must start at 0 or it reads whatever file was cached last.
  /// </summary>
  private static string ReadText(string fileName, int index, bool forceLoadText = false) {
    if (forceLoadText || index == 0) {
      string path = string.Format("Text/{0}", fileName);
      TextAsset textFile = Resources.Load<TextAsset>(path);
      string text = textFile.text;
      _node = JSON.Parse(text);
    }
    return _node[index]["text"][GameplayManager.Instance.Parameters.Language.ToString()].Value;
  }
  public static string ReadNightBeacon(int index) {
    var text = ReadText("nightBeacon", index);
    return AlienDictionnary.Instance.TranslateGamePhrase(text);
  }
  public static string ReadFirstContact(int index) {
    var text = ReadText("firstContact", index);
    return AlienDictionnary.Instance.TranslateGamePhrase(text);
  }
  public static string ReadQuestBegins(int index) {
    var text = ReadText("questBegins", index);
    return AlienDictionnary.Instance.TranslateGamePhrase(text);
  }
  public static string ReadLegacy(int index) {
    var text = ReadText("legacy", index);
    return AlienDictionnary.Instance.TranslateGamePhrase(text);
  }
  public static string ReadBackHome(int index) {
    var text = ReadText("backHome", index);
    return AlienDictionnary.Instance.TranslateGamePhrase(text);
  }
  public static string ReadStarKing(int index) {
    var text = ReadText("starKing", index);
    return AlienDictionnary.Instance.TranslateGamePhrase(text);
  }
  public static string ReadSOS(int index) {
    var text = ReadText("SOS", index);
    return AlienDictionnary.Instance.TranslateGamePhrase(text);
  }
  public static string ReadNewEarth(int index) {
    var text = ReadText("newEarth", index);
    return AlienDictionnary.Instance.TranslateGamePhrase(text);
  }
  public static string ReadTutorial(int index) {
    var text = ReadText("tutorial_new", index);
    return AlienDictionnary.Instance.TranslateGamePhrase(text);
  }
  public static string ReadArtifact(int index) {
    // Artifacts force a reload on every call, so any index works whatever was cached before.
    var text = ReadText("artifact", index, true);
    return AlienDictionnary.Instance.TranslateGamePhrase(text);
  }
}
