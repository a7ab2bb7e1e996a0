/*
 * Serializable level record holding a name, a GUID string and a level type.
 */
using System;
using UnityEngine;

[Serializable]
public class Level {
  public string Name;
  public string GUID;
  public LevelType Type;

  public Level(string name, LevelType type) {
    Name = name;
    Type = type;
  }
}
