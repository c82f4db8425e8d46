using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

// The game data that DataBuilder reads and writes, and the player's progress on it. The public
// fields are the data; each progress record lives apart from it, in PlayerPrefs, under the key of
// its object, and is never written by DataBuilder or by the level editor's JSON.
namespace Data {
  /// <summary>
  /// An object with a progress record: the record is read from PlayerPrefs, as JSON under the
  /// record's class name, a colon and the object's key, the first time it is asked for, and written
  /// back by SaveContext. An object without a key keeps its record in memory only.
  /// </summary>
  public abstract class Progress<T> where T : class, new() {
    public string key;

    T loadedRecord;

    [JsonIgnore]
    public T record {
      get {
        if (loadedRecord == null) {
          string text = string.IsNullOrEmpty(key) ? "" : UnityEngine.PlayerPrefs.GetString(typeof(T).Name + ":" + key, "");
          loadedRecord = text == "" ? new T() : JsonConvert.DeserializeObject<T>(text);
        }
        return loadedRecord;
      }
    }

    public void SaveContext() {
      if (string.IsNullOrEmpty(key)) return;
      UnityEngine.PlayerPrefs.SetString(typeof(T).Name + ":" + key, JsonConvert.SerializeObject(record));
      UnityEngine.PlayerPrefs.Save();
    }
  }

  /// <summary>
  /// The progress kept for the game as a whole.
  /// </summary>
  public class GameDataRecord {
    public int currentPackageIndex;
    public int currentLevelIndex;
    public int freeCoinCount;
    /// <summary>
    /// True until the daily spin has been played once: DailySpinPopupHandler gives the fixed first
    /// result while it is set, then clears and saves it.
    /// </summary>
    public bool isFirstSpin = true;
  }

  /// <summary>
  /// The progress kept for one level.
  /// </summary>
  public class LevelRecord {
    public bool IsClear;
    /// <summary>
    /// The level's point once it has been cleared; 0 means the first clear is still to come.
    /// </summary>
    public int RollingPoint;
    public int CountRestart;
    public int CountUseHint;
  }

  /// <summary>
  /// The progress kept for one package.
  /// </summary>
  public class PackageRecord {
    public bool IsOpened;
  }

  /// <summary>
  /// The progress kept for one theme.
  /// </summary>
  public class ThemeRecord {
    public bool IsClear;
  }

  public class GameData : Progress<GameDataRecord> {
    public string dataString;
    public int dataInt;

    public GameData() {
    }
  }

  public class LevelInfo : Progress<LevelRecord> {
    public int id;
    public int cellSizex;
    public int cellSizey;
    public int point;
    /// <summary>
    /// cellSizex * cellSizey entries, column by column (x = i / cellSizey, y = i % cellSizey).
    /// </summary>
    public pieceInfo[] pieces;
    public string author;

    public LevelInfo() {
    }
  }

  public class Package : Progress<PackageRecord> {
    public int id;
    public string theme;
    /// <summary>
    /// The package's name; Solve.package is the package's index instead.
    /// </summary>
    public string package;
    public string description;
    public LevelInfo[] levels;
    public bool isLive;

    public Package() {
    }

    /// <summary>
    /// True when the package has levels and every one of them is cleared; a package without
    /// levels is never cleared, so it opens no later package.
    /// </summary>
    [JsonIgnore]
    public bool Cleared {
      get {
        if (levels == null || levels.Length == 0) return false;
        foreach (LevelInfo level in levels) {
          if (level == null || !level.record.IsClear) return false;
        }
        return true;
      }
    }

    /// <summary>
    /// Levels open one after another: the first level is always open, a cleared level stays open,
    /// and any other level opens once the level before it is cleared. A level that is not in this
    /// package is not open.
    /// </summary>
    public bool IsOpenedLevel(LevelInfo level) {
      int index = levels == null || level == null ? -1 : Array.IndexOf(levels, level);
      if (index < 0) return false;
      if (index == 0 || level.record.IsClear) return true;
      LevelInfo previous = levels[index - 1];
      return previous != null && previous.record.IsClear;
    }
  }

  public class pieceInfo {
    public int x;
    public int y;
    public int type;
    public int jumpDir;
    public int warpCol;
    public int num;
    public int answer;
    public string key;

    public pieceInfo() {
    }
  }

  public class Root {
    public GameData gameData;
    public Package[] packages;
    public Theme[] themes;
    public Tutorial[] tutorial;
    /// <summary>
    /// One per level, in the order of the packages' levels laid end to end.
    /// </summary>
    public Solve[] solves;
    public Package[] christmasPackages;
    public Solve[] christmasSolve;

    public Root() {
    }

    /// <summary>
    /// The levels of every package; the christmas packages are not counted.
    /// </summary>
    IEnumerable<LevelInfo> Levels() {
      return (packages ?? new Package[0]).SelectMany(pack => pack.levels ?? new LevelInfo[0]);
    }

    /// <summary>
    /// The rolling points saved for the levels.
    /// </summary>
    [JsonIgnore]
    public int TotalRollingPoint {
      get { return Levels().Sum(level => level.record.RollingPoint); }
    }

    [JsonIgnore]
    public int TotalClearedLevelCount {
      get { return Levels().Count(level => level.record.IsClear); }
    }

    public int PackageLength() {
      return packages == null ? 0 : packages.Length;
    }
  }

  public class Solve {
    public int id;
    /// <summary>
    /// The index of the package, where Package.package is its name.
    /// </summary>
    public int package;
    public int level;
    /// <summary>
    /// The cells of the path, in the order the ball passes them.
    /// </summary>
    public solveInfo[] solves;
    public string key;

    public Solve() {
    }
  }

  public class solveInfo {
    public int id;
    public int x;
    public int y;
    public string key;

    public solveInfo() {
    }
  }

  public class Theme : Progress<ThemeRecord> {
    public int id;
    public string name;
    public string ball;

    public Theme() {
    }
  }

  public class Tutorial {
    public int id;
    public int cellSizex;
    public int cellSizey;
    /// <summary>
    /// Stored where a level keeps its point.
    /// </summary>
    public int max;
    public pieceInfo[] pieces;
    public string key;

    public Tutorial() {
    }
  }
}
