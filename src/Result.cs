/*
 * One effect of a choice, as an action, a key and a value; only the three-argument constructor
 * also copies the key into ResultName.
 */
using UnityEngine;


public class Result {
  public Result() {

  }
  public Result(string action, string key) {
    Action = action;
    Key = key;
  }
  public Result(string action, string key, string value) {
    Action = action;
    Key = key;
    Value = value;
    ResultName = key;
  }
  public string Action { get; set; }
  public string Key { get; set; }
  public string Value { get; set; }
  public string ResultName { get; set; }
}
