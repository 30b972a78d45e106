/*
 * One option of an adventure: a button label, an optional condition key and value, a result text
 * and the results it applies.
 */
using System.Collections.Generic;

public class Choice {
  public Choice() {
    ListResults = new List<Result>();
  }
  public string ButtonText { get; set; }
  public string ConditionKey { get; set; }
  public string ConditionValue { get; set; }
  public string ResultText { get; set; }
  public List<Result> ListResults { get; set; }
}
