/*
 * Serializes and deserializes a tree of game data objects to and from the protocol buffers wire
 * format through protobuf-net, with one hand-written Write and Read pair per message type. Root
 * sits at the top and holds one GameData plus arrays of Package, Theme, Tutorial and Solve
 * entries. Package, LevelInfo, Tutorial and Solve in turn nest arrays of LevelInfo, pieceInfo and
 * solveInfo. The TypeModel base class asks GetKeyImpl for a type's position in knownTypes, then
 * calls Serialize or Deserialize with that key, and these dispatch to the matching pair. Writers
 * and readers for nested messages call one another directly, and every child is bracketed by
 * StartSubItem and EndSubItem on the same writer or reader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

/// <summary>
/// Type keys are positions in knownTypes, so the case numbers in Serialize and Deserialize have to
/// stay in step with that array's order. Every method is static, and the only shared data is that
/// read-only array.
/// </summary>
public sealed class DataBuilder : TypeModel {
  /// <summary>
  /// Carries no instance state; everything the model needs lives in the static table and the static
  /// Write and Read methods.
  /// </summary>
  public DataBuilder() {
  }

  /// <summary>
  /// The order here defines each type's integer key: GameData is 0, LevelInfo is 1 and so on up to
  /// Tutorial at 8. Inserting or reordering entries shifts every later key. Both switch statements
  /// at the end would then need the same change, or values would be cast to the wrong type.
  /// </summary>
  static readonly Type[] knownTypes = new Type[] { typeof(Data.GameData), typeof(Data.LevelInfo), typeof(Data.Package), typeof(Data.pieceInfo), typeof(Data.Root), typeof(Data.Solve), typeof(Data.solveInfo), typeof(Data.Theme), typeof(Data.Tutorial) };

  /// <summary>
  /// Emits only fields that differ from their defaults. A null string or a zero int is left off the
  /// wire, so a reader sees that field as absent and keeps whatever the target object already
  /// holds. Fields go out in ascending number order, with key at 100 after the data fields.
  /// </summary>
  static void Write(Data.GameData obj, ProtoWriter writer) {
    // Requires an exact type match. An object of a derived class throws here rather than being
    // written with only its base fields.
    if (obj.GetType() != typeof(Data.GameData)) ThrowUnexpectedSubtype(typeof(Data.GameData), obj.GetType());
    string dataString = obj.dataString;
    if (dataString != null) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(dataString, writer); }
    int dataInt = obj.dataInt;
    // Int32 is written as a varint. A small non-negative value takes one or two bytes, while any
    // negative value always takes ten.
    if (dataInt != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(dataInt, writer); }
    string key = obj.key;
    if (key != null) { ProtoWriter.WriteFieldHeader(100, WireType.String, writer); ProtoWriter.WriteString(key, writer); }
  }

  /// <summary>
  /// Reads fields until ReadFieldHeader returns zero, which marks the end of the current message or
  /// sub-item. A passed-in value is filled in place and returned, so a caller can merge a second
  /// occurrence into the same object. A null value is replaced by a new GameData as soon as the
  /// first field arrives.
  /// </summary>
  static Data.GameData Read(Data.GameData value, ProtoReader reader) {
    int num;
    while ((num = reader.ReadFieldHeader()) > 0) {
      string text;
      if (num == 1) {
        // The object is created lazily and handed to NoteObject before any field is set. This
        // registers it with the reader as the object for the current position.
        if (value == null) { var created = new Data.GameData(); ProtoReader.NoteObject(created, reader); value = created; }
        // A null result leaves the current dataString untouched instead of clearing it.
        text = reader.ReadString(); if (text != null) { value.dataString = text; }
        continue;
      }
      if (num == 2) {
        if (value == null) { var created = new Data.GameData(); ProtoReader.NoteObject(created, reader); value = created; }
        value.dataInt = reader.ReadInt32();
        continue;
      }
      if (num == 100) {
        if (value == null) { var created = new Data.GameData(); ProtoReader.NoteObject(created, reader); value = created; }
        text = reader.ReadString(); if (text != null) { value.key = text; }
        continue;
      }
      // An unrecognised field number still causes an object to be created. SkipField then discards
      // the payload according to its wire type, so data carrying extra fields still loads without
      // error.
      if (value == null) { var created = new Data.GameData(); ProtoReader.NoteObject(created, reader); value = created; }
      reader.SkipField();
    }
    // Reached when the message had no fields at all, for example an empty sub-item or a GameData
    // whose values were all defaults. Because of this step the method never returns null.
    if (value == null) { var created = new Data.GameData(); ProtoReader.NoteObject(created, reader); value = created; }
    return value;
  }

  /// <summary>
  /// Writes scalar fields 1 to 4, then the pieces as repeated field 5, then key and author at 100
  /// and 101. A zero int or a null string is omitted, the same as for GameData.
  /// </summary>
  static void Write(Data.LevelInfo obj, ProtoWriter writer) {
    if (obj.GetType() != typeof(Data.LevelInfo)) ThrowUnexpectedSubtype(typeof(Data.LevelInfo), obj.GetType());
    int id = obj.id;
    if (id != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(id, writer); }
    int cellSizex = obj.cellSizex;
    if (cellSizex != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(cellSizex, writer); }
    int cellSizey = obj.cellSizey;
    if (cellSizey != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(cellSizey, writer); }
    int point = obj.point;
    if (point != 0) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt32(point, writer); }
    Data.pieceInfo[] pieces = obj.pieces;
    if (pieces != null) {
      foreach (Data.pieceInfo piece in pieces) {
        // Null entries are dropped rather than encoded. An array of three with a null in the
        // middle therefore reads back as an array of two, and every later index shifts down by
        // one.
        if (piece == null) continue;
        // Each piece gets its own header and a length-delimited body. StartSubItem opens the body,
        // the nested Write fills it, and EndSubItem closes it with its length, so the three calls
        // must stay paired and in this order.
        ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
        SubItemToken token = ProtoWriter.StartSubItem(piece, writer);
        Write(piece, writer);
        ProtoWriter.EndSubItem(token, writer);
      }
    }
    string key = obj.key;
    if (key != null) { ProtoWriter.WriteFieldHeader(100, WireType.String, writer); ProtoWriter.WriteString(key, writer); }
    string author = obj.author;
    if (author != null) { ProtoWriter.WriteFieldHeader(101, WireType.String, writer); ProtoWriter.WriteString(author, writer); }
  }

  /// <summary>
  /// Fills value field by field in the same way as the GameData reader. Pieces arrive as repeated
  /// field 5 and are appended to any array the object already holds.
  /// </summary>
  static Data.LevelInfo Read(Data.LevelInfo value, ProtoReader reader) {
    int num;
    while ((num = reader.ReadFieldHeader()) > 0) {
      if (num == 1) {
        if (value == null) { var created = new Data.LevelInfo(); ProtoReader.NoteObject(created, reader); value = created; }
        value.id = reader.ReadInt32();
        continue;
      }
      if (num == 2) {
        if (value == null) { var created = new Data.LevelInfo(); ProtoReader.NoteObject(created, reader); value = created; }
        value.cellSizex = reader.ReadInt32();
        continue;
      }
      if (num == 3) {
        if (value == null) { var created = new Data.LevelInfo(); ProtoReader.NoteObject(created, reader); value = created; }
        value.cellSizey = reader.ReadInt32();
        continue;
      }
      if (num == 4) {
        if (value == null) { var created = new Data.LevelInfo(); ProtoReader.NoteObject(created, reader); value = created; }
        value.point = reader.ReadInt32();
        continue;
      }
      if (num == 5) {
        if (value == null) { var created = new Data.LevelInfo(); ProtoReader.NoteObject(created, reader); value = created; }
        // Repeated fields follow an append rule. New items go after any pieces already on the
        // object and never replace them, so reading into a pre-filled LevelInfo grows its array.
        Data.pieceInfo[] existing = value.pieces;
        List<Data.pieceInfo> items = new List<Data.pieceInfo>();
        int field = reader.FieldNumber;
        // Consumes a run of consecutive field 5 entries in one pass. TryReadFieldHeader advances
        // only when the next header carries the same field number; any other header is left for
        // the outer loop.
        do {
          SubItemToken token = ProtoReader.StartSubItem(reader);
          // Each element is read into a fresh object, because null is passed in. Existing elements
          // are therefore never merged with incoming ones.
          Data.pieceInfo item = Read((Data.pieceInfo)null, reader);
          ProtoReader.EndSubItem(token, reader);
          items.Add(item);
        } while (reader.TryReadFieldHeader(field));
        int count = existing == null ? 0 : existing.Length;
        // Example: two pieces already present and three read now give an array of five. The old
        // pieces sit at 0 and 1 and the new ones at 2 to 4. A later, separate run of field 5 in
        // the same message is appended the same way.
        Data.pieceInfo[] merged = new Data.pieceInfo[count + items.Count];
        if (count != 0) { existing.CopyTo(merged, 0); }
        items.CopyTo(merged, count);
        value.pieces = merged;
        continue;
      }
      string text;
      if (num == 100) {
        if (value == null) { var created = new Data.LevelInfo(); ProtoReader.NoteObject(created, reader); value = created; }
        text = reader.ReadString(); if (text != null) { value.key = text; }
        continue;
      }
      if (num == 101) {
        if (value == null) { var created = new Data.LevelInfo(); ProtoReader.NoteObject(created, reader); value = created; }
        text = reader.ReadString(); if (text != null) { value.author = text; }
        continue;
      }
      if (value == null) { var created = new Data.LevelInfo(); ProtoReader.NoteObject(created, reader); value = created; }
      reader.SkipField();
    }
    if (value == null) { var created = new Data.LevelInfo(); ProtoReader.NoteObject(created, reader); value = created; }
    return value;
  }

  /// <summary>
  /// Writes id, theme, package and description as fields 1 to 4, the levels as repeated field 5,
  /// isLive as field 6 and key as 100. Each LevelInfo body carries its own nested pieces.
  /// </summary>
  static void Write(Data.Package obj, ProtoWriter writer) {
    if (obj.GetType() != typeof(Data.Package)) ThrowUnexpectedSubtype(typeof(Data.Package), obj.GetType());
    int id = obj.id;
    if (id != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(id, writer); }
    string theme = obj.theme;
    if (theme != null) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(theme, writer); }
    string package = obj.package;
    if (package != null) { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(package, writer); }
    string description = obj.description;
    if (description != null) { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); ProtoWriter.WriteString(description, writer); }
    Data.LevelInfo[] levels = obj.levels;
    if (levels != null) {
      foreach (Data.LevelInfo level in levels) {
        if (level == null) continue;
        ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
        SubItemToken token = ProtoWriter.StartSubItem(level, writer);
        Write(level, writer);
        ProtoWriter.EndSubItem(token, writer);
      }
    }
    bool isLive = obj.isLive;
    // Only true is written. False is the default and is absent on the wire, so on reading the flag
    // keeps whatever value the object already has.
    if (isLive) { ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer); ProtoWriter.WriteBoolean(isLive, writer); }
    string key = obj.key;
    if (key != null) { ProtoWriter.WriteFieldHeader(100, WireType.String, writer); ProtoWriter.WriteString(key, writer); }
  }

  /// <summary>
  /// Same loop shape as the other readers. String fields ignore a null result, and levels are
  /// appended to any existing array.
  /// </summary>
  static Data.Package Read(Data.Package value, ProtoReader reader) {
    int num;
    while ((num = reader.ReadFieldHeader()) > 0) {
      if (num == 1) {
        if (value == null) { var created = new Data.Package(); ProtoReader.NoteObject(created, reader); value = created; }
        value.id = reader.ReadInt32();
        continue;
      }
      string text;
      if (num == 2) {
        if (value == null) { var created = new Data.Package(); ProtoReader.NoteObject(created, reader); value = created; }
        text = reader.ReadString(); if (text != null) { value.theme = text; }
        continue;
      }
      if (num == 3) {
        if (value == null) { var created = new Data.Package(); ProtoReader.NoteObject(created, reader); value = created; }
        text = reader.ReadString(); if (text != null) { value.package = text; }
        continue;
      }
      if (num == 4) {
        if (value == null) { var created = new Data.Package(); ProtoReader.NoteObject(created, reader); value = created; }
        text = reader.ReadString(); if (text != null) { value.description = text; }
        continue;
      }
      if (num == 5) {
        if (value == null) { var created = new Data.Package(); ProtoReader.NoteObject(created, reader); value = created; }
        // Same collect-then-append rule as the pieces in LevelInfo. Each LevelInfo read here first
        // reads its own nested pieces, and only then does EndSubItem return control to this
        // message.
        Data.LevelInfo[] existing = value.levels;
        List<Data.LevelInfo> items = new List<Data.LevelInfo>();
        int field = reader.FieldNumber;
        do {
          SubItemToken token = ProtoReader.StartSubItem(reader);
          Data.LevelInfo item = Read((Data.LevelInfo)null, reader);
          ProtoReader.EndSubItem(token, reader);
          items.Add(item);
        } while (reader.TryReadFieldHeader(field));
        int count = existing == null ? 0 : existing.Length;
        Data.LevelInfo[] merged = new Data.LevelInfo[count + items.Count];
        if (count != 0) { existing.CopyTo(merged, 0); }
        items.CopyTo(merged, count);
        value.levels = merged;
        continue;
      }
      if (num == 6) {
        if (value == null) { var created = new Data.Package(); ProtoReader.NoteObject(created, reader); value = created; }
        value.isLive = reader.ReadBoolean();
        continue;
      }
      if (num == 100) {
        if (value == null) { var created = new Data.Package(); ProtoReader.NoteObject(created, reader); value = created; }
        text = reader.ReadString(); if (text != null) { value.key = text; }
        continue;
      }
      if (value == null) { var created = new Data.Package(); ProtoReader.NoteObject(created, reader); value = created; }
      reader.SkipField();
    }
    if (value == null) { var created = new Data.Package(); ProtoReader.NoteObject(created, reader); value = created; }
    return value;
  }

  /// <summary>
  /// All seven data fields are ints, and any that equal zero are left out. Key follows at field
  /// 100.
  /// </summary>
  static void Write(Data.pieceInfo obj, ProtoWriter writer) {
    if (obj.GetType() != typeof(Data.pieceInfo)) ThrowUnexpectedSubtype(typeof(Data.pieceInfo), obj.GetType());
    int x = obj.x;
    if (x != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(x, writer); }
    int y = obj.y;
    if (y != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(y, writer); }
    int type = obj.type;
    if (type != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(type, writer); }
    int jumpDir = obj.jumpDir;
    if (jumpDir != 0) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt32(jumpDir, writer); }
    int warpCol = obj.warpCol;
    if (warpCol != 0) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteInt32(warpCol, writer); }
    // The member named num goes out as field 6, under a local named number so it does not clash
    // with the reader's loop variable of the same name.
    int number = obj.num;
    if (number != 0) { ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer); ProtoWriter.WriteInt32(number, writer); }
    int answer = obj.answer;
    if (answer != 0) { ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer); ProtoWriter.WriteInt32(answer, writer); }
    string key = obj.key;
    if (key != null) { ProtoWriter.WriteFieldHeader(100, WireType.String, writer); ProtoWriter.WriteString(key, writer); }
  }

  /// <summary>
  /// Each int field overwrites the current value. An absent field leaves the value the object had
  /// when it was created or passed in.
  /// </summary>
  static Data.pieceInfo Read(Data.pieceInfo value, ProtoReader reader) {
    int num;
    while ((num = reader.ReadFieldHeader()) > 0) {
      if (num == 1) {
        if (value == null) { var created = new Data.pieceInfo(); ProtoReader.NoteObject(created, reader); value = created; }
        value.x = reader.ReadInt32();
        continue;
      }
      if (num == 2) {
        if (value == null) { var created = new Data.pieceInfo(); ProtoReader.NoteObject(created, reader); value = created; }
        value.y = reader.ReadInt32();
        continue;
      }
      if (num == 3) {
        if (value == null) { var created = new Data.pieceInfo(); ProtoReader.NoteObject(created, reader); value = created; }
        value.type = reader.ReadInt32();
        continue;
      }
      if (num == 4) {
        if (value == null) { var created = new Data.pieceInfo(); ProtoReader.NoteObject(created, reader); value = created; }
        value.jumpDir = reader.ReadInt32();
        continue;
      }
      if (num == 5) {
        if (value == null) { var created = new Data.pieceInfo(); ProtoReader.NoteObject(created, reader); value = created; }
        value.warpCol = reader.ReadInt32();
        continue;
      }
      if (num == 6) {
        if (value == null) { var created = new Data.pieceInfo(); ProtoReader.NoteObject(created, reader); value = created; }
        value.num = reader.ReadInt32();
        continue;
      }
      if (num == 7) {
        if (value == null) { var created = new Data.pieceInfo(); ProtoReader.NoteObject(created, reader); value = created; }
        value.answer = reader.ReadInt32();
        continue;
      }
      if (num == 100) {
        if (value == null) { var created = new Data.pieceInfo(); ProtoReader.NoteObject(created, reader); value = created; }
        string text = reader.ReadString(); if (text != null) { value.key = text; }
        continue;
      }
      if (value == null) { var created = new Data.pieceInfo(); ProtoReader.NoteObject(created, reader); value = created; }
      reader.SkipField();
    }
    if (value == null) { var created = new Data.pieceInfo(); ProtoReader.NoteObject(created, reader); value = created; }
    return value;
  }

  /// <summary>
  /// Root is the only message with a single nested object, gameData at field 1. Fields 2 to 7 are
  /// arrays of nested messages, and each is written element by element, skipping nulls.
  /// </summary>
  static void Write(Data.Root obj, ProtoWriter writer) {
    if (obj.GetType() != typeof(Data.Root)) ThrowUnexpectedSubtype(typeof(Data.Root), obj.GetType());
    // One token variable serves every sub-item, because each StartSubItem is closed by its
    // EndSubItem before the next one opens.
    SubItemToken token;
    Data.GameData gameData = obj.gameData;
    if (gameData != null) {
      ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
      token = ProtoWriter.StartSubItem(gameData, writer);
      Write(gameData, writer);
      ProtoWriter.EndSubItem(token, writer);
    }
    Data.Package[] packages = obj.packages;
    if (packages != null) {
      foreach (Data.Package package in packages) {
        if (package == null) continue;
        ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
        token = ProtoWriter.StartSubItem(package, writer);
        Write(package, writer);
        ProtoWriter.EndSubItem(token, writer);
      }
    }
    Data.Theme[] themes = obj.themes;
    if (themes != null) {
      foreach (Data.Theme theme in themes) {
        if (theme == null) continue;
        ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
        token = ProtoWriter.StartSubItem(theme, writer);
        Write(theme, writer);
        ProtoWriter.EndSubItem(token, writer);
      }
    }
    Data.Tutorial[] tutorials = obj.tutorial;
    if (tutorials != null) {
      foreach (Data.Tutorial tutorial in tutorials) {
        if (tutorial == null) continue;
        ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
        token = ProtoWriter.StartSubItem(tutorial, writer);
        Write(tutorial, writer);
        ProtoWriter.EndSubItem(token, writer);
      }
    }
    Data.Solve[] solves = obj.solves;
    if (solves != null) {
      foreach (Data.Solve solve in solves) {
        if (solve == null) continue;
        ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
        token = ProtoWriter.StartSubItem(solve, writer);
        Write(solve, writer);
        ProtoWriter.EndSubItem(token, writer);
      }
    }
    // Field 6 reuses the Package writer and field 7 reuses the Solve writer. These arrays
    // therefore share the element layout of fields 2 and 5, and only the field number tells them
    // apart.
    Data.Package[] christmasPackages = obj.christmasPackages;
    if (christmasPackages != null) {
      foreach (Data.Package package in christmasPackages) {
        if (package == null) continue;
        ProtoWriter.WriteFieldHeader(6, WireType.String, writer);
        token = ProtoWriter.StartSubItem(package, writer);
        Write(package, writer);
        ProtoWriter.EndSubItem(token, writer);
      }
    }
    Data.Solve[] christmasSolve = obj.christmasSolve;
    if (christmasSolve != null) {
      foreach (Data.Solve solve in christmasSolve) {
        if (solve == null) continue;
        ProtoWriter.WriteFieldHeader(7, WireType.String, writer);
        token = ProtoWriter.StartSubItem(solve, writer);
        Write(solve, writer);
        ProtoWriter.EndSubItem(token, writer);
      }
    }
  }

  /// <summary>
  /// Rebuilds a Root by dispatching each field to the reader of its nested type. The single
  /// gameData is merged in place, and the six arrays are appended to.
  /// </summary>
  static Data.Root Read(Data.Root value, ProtoReader reader) {
    int num;
    while ((num = reader.ReadFieldHeader()) > 0) {
      SubItemToken token;
      int field;
      int count;
      if (num == 1) {
        if (value == null) { var created = new Data.Root(); ProtoReader.NoteObject(created, reader); value = created; }
        token = ProtoReader.StartSubItem(reader);
        // Unlike the repeated fields, the existing gameData is passed in. A second field 1 in the
        // stream therefore fills the same object instead of replacing it.
        Data.GameData gameData = Read(value.gameData, reader);
        ProtoReader.EndSubItem(token, reader);
        // Read always returns an object, so this stores either the instance that was passed in or
        // the new one it created.
        if (gameData != null) { value.gameData = gameData; }
        continue;
      }
      if (num == 2) {
        if (value == null) { var created = new Data.Root(); ProtoReader.NoteObject(created, reader); value = created; }
        // Packages, themes, tutorials, solves and the arrays for fields 6 and 7 all follow the
        // same pattern. Each collects a run of consecutive items, then appends them after the
        // existing elements in a new array.
        Data.Package[] existing = value.packages;
        List<Data.Package> items = new List<Data.Package>();
        field = reader.FieldNumber;
        do {
          token = ProtoReader.StartSubItem(reader);
          Data.Package item = Read((Data.Package)null, reader);
          ProtoReader.EndSubItem(token, reader);
          items.Add(item);
        } while (reader.TryReadFieldHeader(field));
        count = existing == null ? 0 : existing.Length;
        Data.Package[] merged = new Data.Package[count + items.Count];
        if (count != 0) { existing.CopyTo(merged, 0); }
        items.CopyTo(merged, count);
        value.packages = merged;
        continue;
      }
      if (num == 3) {
        if (value == null) { var created = new Data.Root(); ProtoReader.NoteObject(created, reader); value = created; }
        Data.Theme[] existing = value.themes;
        List<Data.Theme> items = new List<Data.Theme>();
        field = reader.FieldNumber;
        do {
          token = ProtoReader.StartSubItem(reader);
          Data.Theme item = Read((Data.Theme)null, reader);
          ProtoReader.EndSubItem(token, reader);
          items.Add(item);
        } while (reader.TryReadFieldHeader(field));
        count = existing == null ? 0 : existing.Length;
        Data.Theme[] merged = new Data.Theme[count + items.Count];
        if (count != 0) { existing.CopyTo(merged, 0); }
        items.CopyTo(merged, count);
        value.themes = merged;
        continue;
      }
      if (num == 4) {
        if (value == null) { var created = new Data.Root(); ProtoReader.NoteObject(created, reader); value = created; }
        Data.Tutorial[] existing = value.tutorial;
        List<Data.Tutorial> items = new List<Data.Tutorial>();
        field = reader.FieldNumber;
        do {
          token = ProtoReader.StartSubItem(reader);
          Data.Tutorial item = Read((Data.Tutorial)null, reader);
          ProtoReader.EndSubItem(token, reader);
          items.Add(item);
        } while (reader.TryReadFieldHeader(field));
        count = existing == null ? 0 : existing.Length;
        Data.Tutorial[] merged = new Data.Tutorial[count + items.Count];
        if (count != 0) { existing.CopyTo(merged, 0); }
        items.CopyTo(merged, count);
        value.tutorial = merged;
        continue;
      }
      if (num == 5) {
        if (value == null) { var created = new Data.Root(); ProtoReader.NoteObject(created, reader); value = created; }
        Data.Solve[] existing = value.solves;
        List<Data.Solve> items = new List<Data.Solve>();
        field = reader.FieldNumber;
        do {
          token = ProtoReader.StartSubItem(reader);
          Data.Solve item = Read((Data.Solve)null, reader);
          ProtoReader.EndSubItem(token, reader);
          items.Add(item);
        } while (reader.TryReadFieldHeader(field));
        count = existing == null ? 0 : existing.Length;
        Data.Solve[] merged = new Data.Solve[count + items.Count];
        if (count != 0) { existing.CopyTo(merged, 0); }
        items.CopyTo(merged, count);
        value.solves = merged;
        continue;
      }
      if (num == 6) {
        if (value == null) { var created = new Data.Root(); ProtoReader.NoteObject(created, reader); value = created; }
        Data.Package[] existing = value.christmasPackages;
        List<Data.Package> items = new List<Data.Package>();
        field = reader.FieldNumber;
        do {
          token = ProtoReader.StartSubItem(reader);
          // Field 6 is decoded by the same Package reader as field 2, but the result lands in a
          // separate array.
          Data.Package item = Read((Data.Package)null, reader);
          ProtoReader.EndSubItem(token, reader);
          items.Add(item);
        } while (reader.TryReadFieldHeader(field));
        count = existing == null ? 0 : existing.Length;
        Data.Package[] merged = new Data.Package[count + items.Count];
        if (count != 0) { existing.CopyTo(merged, 0); }
        items.CopyTo(merged, count);
        value.christmasPackages = merged;
        continue;
      }
      if (num == 7) {
        if (value == null) { var created = new Data.Root(); ProtoReader.NoteObject(created, reader); value = created; }
        Data.Solve[] existing = value.christmasSolve;
        List<Data.Solve> items = new List<Data.Solve>();
        field = reader.FieldNumber;
        do {
          token = ProtoReader.StartSubItem(reader);
          Data.Solve item = Read((Data.Solve)null, reader);
          ProtoReader.EndSubItem(token, reader);
          items.Add(item);
        } while (reader.TryReadFieldHeader(field));
        count = existing == null ? 0 : existing.Length;
        Data.Solve[] merged = new Data.Solve[count + items.Count];
        if (count != 0) { existing.CopyTo(merged, 0); }
        items.CopyTo(merged, count);
        value.christmasSolve = merged;
        continue;
      }
      // An unknown field at the top level is skipped. A Root object is still created, so the
      // caller always gets one back.
      if (value == null) { var created = new Data.Root(); ProtoReader.NoteObject(created, reader); value = created; }
      reader.SkipField();
    }
    if (value == null) { var created = new Data.Root(); ProtoReader.NoteObject(created, reader); value = created; }
    return value;
  }

  /// <summary>
  /// Writes id, package and level as ints at fields 1 to 3, the solveInfo entries as repeated field
  /// 4, and key at 100.
  /// </summary>
  static void Write(Data.Solve obj, ProtoWriter writer) {
    if (obj.GetType() != typeof(Data.Solve)) ThrowUnexpectedSubtype(typeof(Data.Solve), obj.GetType());
    int id = obj.id;
    if (id != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(id, writer); }
    // Here package is an int, unlike the string member of the same name in Package.
    int package = obj.package;
    if (package != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(package, writer); }
    int level = obj.level;
    if (level != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(level, writer); }
    Data.solveInfo[] solves = obj.solves;
    if (solves != null) {
      foreach (Data.solveInfo info in solves) {
        if (info == null) continue;
        ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
        SubItemToken token = ProtoWriter.StartSubItem(info, writer);
        Write(info, writer);
        ProtoWriter.EndSubItem(token, writer);
      }
    }
    string key = obj.key;
    if (key != null) { ProtoWriter.WriteFieldHeader(100, WireType.String, writer); ProtoWriter.WriteString(key, writer); }
  }

  /// <summary>
  /// The entries in field 4 are appended to any existing solves array. Scalars overwrite their
  /// current value only when present on the wire.
  /// </summary>
  static Data.Solve Read(Data.Solve value, ProtoReader reader) {
    int num;
    while ((num = reader.ReadFieldHeader()) > 0) {
      if (num == 1) {
        if (value == null) { var created = new Data.Solve(); ProtoReader.NoteObject(created, reader); value = created; }
        value.id = reader.ReadInt32();
        continue;
      }
      if (num == 2) {
        if (value == null) { var created = new Data.Solve(); ProtoReader.NoteObject(created, reader); value = created; }
        value.package = reader.ReadInt32();
        continue;
      }
      if (num == 3) {
        if (value == null) { var created = new Data.Solve(); ProtoReader.NoteObject(created, reader); value = created; }
        value.level = reader.ReadInt32();
        continue;
      }
      if (num == 4) {
        if (value == null) { var created = new Data.Solve(); ProtoReader.NoteObject(created, reader); value = created; }
        Data.solveInfo[] existing = value.solves;
        List<Data.solveInfo> items = new List<Data.solveInfo>();
        int field = reader.FieldNumber;
        do {
          SubItemToken token = ProtoReader.StartSubItem(reader);
          Data.solveInfo item = Read((Data.solveInfo)null, reader);
          ProtoReader.EndSubItem(token, reader);
          items.Add(item);
        } while (reader.TryReadFieldHeader(field));
        int count = existing == null ? 0 : existing.Length;
        Data.solveInfo[] merged = new Data.solveInfo[count + items.Count];
        if (count != 0) { existing.CopyTo(merged, 0); }
        items.CopyTo(merged, count);
        value.solves = merged;
        continue;
      }
      if (num == 100) {
        if (value == null) { var created = new Data.Solve(); ProtoReader.NoteObject(created, reader); value = created; }
        string text = reader.ReadString(); if (text != null) { value.key = text; }
        continue;
      }
      if (value == null) { var created = new Data.Solve(); ProtoReader.NoteObject(created, reader); value = created; }
      reader.SkipField();
    }
    if (value == null) { var created = new Data.Solve(); ProtoReader.NoteObject(created, reader); value = created; }
    return value;
  }

  /// <summary>
  /// The smallest message: three ints at fields 1 to 3 plus key at 100. Zero and null values are
  /// omitted.
  /// </summary>
  static void Write(Data.solveInfo obj, ProtoWriter writer) {
    if (obj.GetType() != typeof(Data.solveInfo)) ThrowUnexpectedSubtype(typeof(Data.solveInfo), obj.GetType());
    int id = obj.id;
    if (id != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(id, writer); }
    int x = obj.x;
    if (x != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(x, writer); }
    int y = obj.y;
    if (y != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(y, writer); }
    string key = obj.key;
    if (key != null) { ProtoWriter.WriteFieldHeader(100, WireType.String, writer); ProtoWriter.WriteString(key, writer); }
  }

  /// <summary>
  /// Any field other than 1, 2, 3 or 100 is skipped. An empty body yields a new solveInfo with its
  /// initial values.
  /// </summary>
  static Data.solveInfo Read(Data.solveInfo value, ProtoReader reader) {
    int num;
    while ((num = reader.ReadFieldHeader()) > 0) {
      if (num == 1) {
        if (value == null) { var created = new Data.solveInfo(); ProtoReader.NoteObject(created, reader); value = created; }
        value.id = reader.ReadInt32();
        continue;
      }
      if (num == 2) {
        if (value == null) { var created = new Data.solveInfo(); ProtoReader.NoteObject(created, reader); value = created; }
        value.x = reader.ReadInt32();
        continue;
      }
      if (num == 3) {
        if (value == null) { var created = new Data.solveInfo(); ProtoReader.NoteObject(created, reader); value = created; }
        value.y = reader.ReadInt32();
        continue;
      }
      if (num == 100) {
        if (value == null) { var created = new Data.solveInfo(); ProtoReader.NoteObject(created, reader); value = created; }
        string text = reader.ReadString(); if (text != null) { value.key = text; }
        continue;
      }
      if (value == null) { var created = new Data.solveInfo(); ProtoReader.NoteObject(created, reader); value = created; }
      reader.SkipField();
    }
    if (value == null) { var created = new Data.solveInfo(); ProtoReader.NoteObject(created, reader); value = created; }
    return value;
  }

  /// <summary>
  /// Writes id as an int and name and ball as strings at fields 1 to 3, followed by key.
  /// </summary>
  static void Write(Data.Theme obj, ProtoWriter writer) {
    if (obj.GetType() != typeof(Data.Theme)) ThrowUnexpectedSubtype(typeof(Data.Theme), obj.GetType());
    int id = obj.id;
    if (id != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(id, writer); }
    string name = obj.name;
    if (name != null) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(name, writer); }
    string ball = obj.ball;
    if (ball != null) { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(ball, writer); }
    string key = obj.key;
    if (key != null) { ProtoWriter.WriteFieldHeader(100, WireType.String, writer); ProtoWriter.WriteString(key, writer); }
  }

  /// <summary>
  /// A null string from ReadString keeps the previous name, ball or key in place.
  /// </summary>
  static Data.Theme Read(Data.Theme value, ProtoReader reader) {
    int num;
    while ((num = reader.ReadFieldHeader()) > 0) {
      if (num == 1) {
        if (value == null) { var created = new Data.Theme(); ProtoReader.NoteObject(created, reader); value = created; }
        value.id = reader.ReadInt32();
        continue;
      }
      string text;
      if (num == 2) {
        if (value == null) { var created = new Data.Theme(); ProtoReader.NoteObject(created, reader); value = created; }
        text = reader.ReadString(); if (text != null) { value.name = text; }
        continue;
      }
      if (num == 3) {
        if (value == null) { var created = new Data.Theme(); ProtoReader.NoteObject(created, reader); value = created; }
        text = reader.ReadString(); if (text != null) { value.ball = text; }
        continue;
      }
      if (num == 100) {
        if (value == null) { var created = new Data.Theme(); ProtoReader.NoteObject(created, reader); value = created; }
        text = reader.ReadString(); if (text != null) { value.key = text; }
        continue;
      }
      if (value == null) { var created = new Data.Theme(); ProtoReader.NoteObject(created, reader); value = created; }
      reader.SkipField();
    }
    if (value == null) { var created = new Data.Theme(); ProtoReader.NoteObject(created, reader); value = created; }
    return value;
  }

  /// <summary>
  /// Uses the same layout as LevelInfo for fields 1 to 3 and 5. Field 4 carries max instead of
  /// point, and there is no author field at 101.
  /// </summary>
  static void Write(Data.Tutorial obj, ProtoWriter writer) {
    if (obj.GetType() != typeof(Data.Tutorial)) ThrowUnexpectedSubtype(typeof(Data.Tutorial), obj.GetType());
    int id = obj.id;
    if (id != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(id, writer); }
    int cellSizex = obj.cellSizex;
    if (cellSizex != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(cellSizex, writer); }
    int cellSizey = obj.cellSizey;
    if (cellSizey != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(cellSizey, writer); }
    int max = obj.max;
    if (max != 0) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt32(max, writer); }
    Data.pieceInfo[] pieces = obj.pieces;
    if (pieces != null) {
      foreach (Data.pieceInfo piece in pieces) {
        if (piece == null) continue;
        ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
        SubItemToken token = ProtoWriter.StartSubItem(piece, writer);
        Write(piece, writer);
        ProtoWriter.EndSubItem(token, writer);
      }
    }
    string key = obj.key;
    if (key != null) { ProtoWriter.WriteFieldHeader(100, WireType.String, writer); ProtoWriter.WriteString(key, writer); }
  }

  /// <summary>
  /// Pieces are appended using the same pieceInfo reader that LevelInfo uses. A Tutorial and a
  /// LevelInfo thus share the piece encoding.
  /// </summary>
  static Data.Tutorial Read(Data.Tutorial value, ProtoReader reader) {
    int num;
    while ((num = reader.ReadFieldHeader()) > 0) {
      if (num == 1) {
        if (value == null) { var created = new Data.Tutorial(); ProtoReader.NoteObject(created, reader); value = created; }
        value.id = reader.ReadInt32();
        continue;
      }
      if (num == 2) {
        if (value == null) { var created = new Data.Tutorial(); ProtoReader.NoteObject(created, reader); value = created; }
        value.cellSizex = reader.ReadInt32();
        continue;
      }
      if (num == 3) {
        if (value == null) { var created = new Data.Tutorial(); ProtoReader.NoteObject(created, reader); value = created; }
        value.cellSizey = reader.ReadInt32();
        continue;
      }
      if (num == 4) {
        if (value == null) { var created = new Data.Tutorial(); ProtoReader.NoteObject(created, reader); value = created; }
        value.max = reader.ReadInt32();
        continue;
      }
      if (num == 5) {
        if (value == null) { var created = new Data.Tutorial(); ProtoReader.NoteObject(created, reader); value = created; }
        Data.pieceInfo[] existing = value.pieces;
        List<Data.pieceInfo> items = new List<Data.pieceInfo>();
        int field = reader.FieldNumber;
        do {
          SubItemToken token = ProtoReader.StartSubItem(reader);
          Data.pieceInfo item = Read((Data.pieceInfo)null, reader);
          ProtoReader.EndSubItem(token, reader);
          items.Add(item);
        } while (reader.TryReadFieldHeader(field));
        int count = existing == null ? 0 : existing.Length;
        Data.pieceInfo[] merged = new Data.pieceInfo[count + items.Count];
        if (count != 0) { existing.CopyTo(merged, 0); }
        items.CopyTo(merged, count);
        value.pieces = merged;
        continue;
      }
      if (num == 100) {
        if (value == null) { var created = new Data.Tutorial(); ProtoReader.NoteObject(created, reader); value = created; }
        string text = reader.ReadString(); if (text != null) { value.key = text; }
        continue;
      }
      if (value == null) { var created = new Data.Tutorial(); ProtoReader.NoteObject(created, reader); value = created; }
      reader.SkipField();
    }
    if (value == null) { var created = new Data.Tutorial(); ProtoReader.NoteObject(created, reader); value = created; }
    return value;
  }

  /// <summary>
  /// Returns the type's index in knownTypes, or -1 for any type not in the table. Neither switch
  /// has a case for -1.
  /// </summary>
  protected override int GetKeyImpl(Type type) { return ((IList)knownTypes).IndexOf(type); }
  /// <summary>
  /// The cast selects the matching Write overload. A key outside 0 to 8 matches no case, so nothing
  /// is written.
  /// </summary>
  protected override void Serialize(int key, object value, ProtoWriter dest) { switch (key) {
      case 0: Write((Data.GameData)value, dest);break; case 1: Write((Data.LevelInfo)value, dest);break; case 2: Write((Data.Package)value, dest);break; case 3: Write((Data.pieceInfo)value, dest);break; case 4: Write((Data.Root)value, dest);break; case 5: Write((Data.Solve)value, dest);break; case 6: Write((Data.solveInfo)value, dest);break; case 7: Write((Data.Theme)value, dest);break; case 8: Write((Data.Tutorial)value, dest);break;
  } }
  /// <summary>
  /// value may be null or an existing instance to merge into; each Read either fills it or creates
  /// a new object. A key outside 0 to 8 falls through to return null.
  /// </summary>
  protected override object Deserialize(int key, object value, ProtoReader source) { switch (key) {
      case 0: return Read((Data.GameData)value, source);
      case 1: return Read((Data.LevelInfo)value, source);
      case 2: return Read((Data.Package)value, source);
      case 3: return Read((Data.pieceInfo)value, source);
      case 4: return Read((Data.Root)value, source);
      case 5: return Read((Data.Solve)value, source);
      case 6: return Read((Data.solveInfo)value, source);
      case 7: return Read((Data.Theme)value, source);
      case 8: return Read((Data.Tutorial)value, source);
  } return null; }
}
