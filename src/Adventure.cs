/*
 * Holds one parsed adventure entry: its number, text, type and choices, with the choice list
 * created empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class Adventure {
  public Adventure() {
    ListChoices = new List<Choice>();
  }

  public int Id { get; set; }
  public string Text { get; set; }
  public List<Choice> ListChoices { get; set; }
    public AdventureType Type { get; set; }
}
