/*
 * Loads a text asset as one hint per line and returns a random line on request.
 */
using System.IO;
using System;
using System.Collections.Generic;
using UnityEngine;

public class HintProvider {
  private List<string> messages;
  private System.Random rng;

  public HintProvider(TextAsset hints) {
    rng = new System.Random();
    messages = loadHints(hints.text);
  }

  private List<string> loadHints(string hints) {
    List<string> messages = new List<string>();
    StringReader reader = new StringReader(hints);
    string line;
    // Blank lines are kept as empty hints.
    while((line = reader.ReadLine()) != null) {
      messages.Add(line);
    }
    return messages;
  }

  public string getHint() {
    // The upper bound is exclusive; an empty asset leaves no lines, so indexing 0 throws.
    return messages[rng.Next(0, messages.Count)];
  }
}
