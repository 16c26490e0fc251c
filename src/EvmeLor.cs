/*
 * Serializes and deserializes six protobuf-net message and enum types by hand, overriding
 * TypeModel so that no reflection-built model is needed. A type's key is its index in knownTypes,
 * and Serialize and Deserialize switch on that key to reach the matching typed Write or Read
 * overload. Each message reader loops over field headers until the message ends, creates its
 * object on the first field or after the loop, and registers it with NoteObject. Nested Data and
 * Url messages travel as length-prefixed sub-items. Unknown fields go into extension data and are
 * appended again on write, so they survive a round trip.
 */
using System;
using System.Collections.Generic;
using Evvivia.Proto;
using ProtoBuf;
using ProtoBuf.Meta;

public sealed class EvmeLor : TypeModel {
  /// <summary>
  /// The order of this array fixes the keys used by Serialize and Deserialize, so inserting or
  /// reordering entries changes which case each type reaches.
  /// </summary>
  private static readonly Type[] knownTypes = new Type[] {
    typeof(Data), typeof(Data.State), typeof(Database), typeof(Url), typeof(Url.State), typeof(UrlList)
  };

  public EvmeLor() {
  }

  protected override int GetKeyImpl(Type key) {
    // Array.IndexOf gives -1 for a type not in the table, e.g. typeof(Url) gives 3 and
    // typeof(string) gives -1.
    return Array.IndexOf(knownTypes, key);
  }

  protected override void Serialize(int key, object value, ProtoWriter dest) {
    switch (key) {
      case 0:
        Write((Data)value, dest);
        break;
      case 1:
        Write((Data.State)value, dest);
        break;
      case 2:
        Write((Database)value, dest);
        break;
      case 3:
        Write((Url)value, dest);
        break;
      case 4:
        Write((Url.State)value, dest);
        break;
      case 5:
        Write((UrlList)value, dest);
        break;
    }
  }

  /// <summary>
  /// Any key outside 0 to 5 returns null rather than throwing.
  /// </summary>
  protected override object Deserialize(int key, object value, ProtoReader source) {
    switch (key) {
      case 0:
        return Read((Data)value, source);
      case 1:
        return ReadDataState(value, source);
      case 2:
        return Read((Database)value, source);
      case 3:
        return Read((Url)value, source);
      case 4:
        return ReadUrlState(value, source);
      case 5:
        return Read((UrlList)value, source);
      default:
        return null;
    }
  }

  /// <summary>
  /// The enum state arrives boxed, so a null value stands in for default(Data.State); either way
  /// the result comes only from the wire value read.
  /// </summary>
  internal static object ReadDataState(object value, ProtoReader reader) {
    if (value != null) {
      return Read((Data.State)value, reader);
    }
    return Read(default(Data.State), reader);
  }

  internal static object ReadUrlState(object value, ProtoReader reader) {
    if (value != null) {
      return Read((Url.State)value, reader);
    }
    return Read(default(Url.State), reader);
  }

  // Data

  private static void Write(Data data, ProtoWriter writer) {
    // Only the exact Data type is accepted, because this writer emits just Data's own fields and
    // would lose any a subclass adds.
    if (data.GetType() != typeof(Data)) {
      ThrowUnexpectedSubtype(typeof(Data), data.GetType());
    }
    // Fields 1 and 4 are written even when zero, while crc and priority below are skipped at zero
    // and strings are skipped when null.
    ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
    ProtoWriter.WriteInt32(data.id, writer);
    WriteOptionalString(2, data.filepath, writer);
    WriteOptionalString(3, data.name, writer);
    ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
    ProtoWriter.WriteInt32(data.size, writer);
    uint crc = data.crc;
    if (crc != 0u) {
      ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer);
      ProtoWriter.WriteUInt32(crc, writer);
    }
    int priority = data.priority;
    if (priority != 0) {
      ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer);
      ProtoWriter.WriteInt32(priority, writer);
    }
    WriteInt32List(7, data.tagid, writer);
    WriteInt32List(8, data.dependencie, writer);
    Data.State state = data.state;
    // NONE (wire value 0) is never written, so a reader missing field 9 keeps the state a
    // new Data starts with.
    if (state != Data.State.NONE) {
      ProtoWriter.WriteFieldHeader(9, WireType.Variant, writer);
      WriteStateValue(state, writer);
    }
    WriteOptionalString(10, data.md5, writer);
    WriteOptionalString(11, data.objectName, writer);
    // Unknown fields kept by the reader are re-emitted after the known ones.
    ProtoWriter.AppendExtensionData((IExtensible)data, writer);
  }

  private static Data Read(Data data, ProtoReader reader) {
    int field;
    // ReadFieldHeader returns 0 at the end of the message or of the enclosing sub-item, which ends
    // the loop.
    while ((field = reader.ReadFieldHeader()) > 0) {
      // The object is created lazily so that a caller-supplied instance is filled in place, and
      // NoteObject sees it before any field is applied.
      if (data == null) {
        data = CreateData(reader);
      }
      switch (field) {
        case 1:
          data.id = reader.ReadInt32();
          break;
        case 2: {
          string filepath = reader.ReadString();
          // A null string from the reader does not overwrite the value already on the object.
          if (filepath != null) {
            data.filepath = filepath;
          }
          break;
        }
        case 3: {
          string name = reader.ReadString();
          if (name != null) {
            data.name = name;
          }
          break;
        }
        case 4:
          data.size = reader.ReadInt32();
          break;
        case 5:
          data.crc = reader.ReadUInt32();
          break;
        case 6:
          data.priority = reader.ReadInt32();
          break;
        case 7:
          ReadInt32List(data.tagid, reader);
          break;
        case 8:
          ReadInt32List(data.dependencie, reader);
          break;
        case 9:
          data.state = Read(default(Data.State), reader);
          break;
        case 10: {
          string md5 = reader.ReadString();
          if (md5 != null) {
            data.md5 = md5;
          }
          break;
        }
        case 11: {
          string objectName = reader.ReadString();
          if (objectName != null) {
            data.objectName = objectName;
          }
          break;
        }
        default:
          reader.AppendExtensionData((IExtensible)data);
          break;
      }
    }
    // An empty message still yields a new Data, so this method never returns null.
    if (data == null) {
      data = CreateData(reader);
    }
    return data;
  }

  private static Data CreateData(ProtoReader reader) {
    Data data = new Data();
    ProtoReader.NoteObject(data, reader);
    return data;
  }

  // Data.State

  private static void Write(Data.State state, ProtoWriter writer) {
    ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
    WriteStateValue(state, writer);
  }

  /// <summary>
  /// Values outside NONE to DELETE make the writer throw instead of writing an unknown number.
  /// </summary>
  private static void WriteStateValue(Data.State state, ProtoWriter writer) {
    switch (state) {
      case Data.State.NONE:
      case Data.State.ADD:
      case Data.State.UPDATE:
      case Data.State.LATEST:
      case Data.State.DELETE:
        ProtoWriter.WriteInt32((int)state, writer);
        break;
      default:
        ProtoWriter.ThrowEnumException(writer, state);
        break;
    }
  }

  private static Data.State Read(Data.State state, ProtoReader reader) {
    // Wire values 0 to 4 map in order to NONE, ADD, UPDATE, LATEST and DELETE; any other value
    // throws through ThrowEnumException.
    int value = reader.ReadInt32();
    switch (value) {
      case 0:
        return Data.State.NONE;
      case 1:
        return Data.State.ADD;
      case 2:
        return Data.State.UPDATE;
      case 3:
        return Data.State.LATEST;
      case 4:
        return Data.State.DELETE;
      default:
        reader.ThrowEnumException(typeof(Data.State), value);
        return default(Data.State);
    }
  }

  // Database

  private static void Write(Database database, ProtoWriter writer) {
    if (database.GetType() != typeof(Database)) {
      ThrowUnexpectedSubtype(typeof(Database), database.GetType());
    }
    ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
    ProtoWriter.WriteInt32(database.revision, writer);
    WriteDataList(2, database.assetBundleList, writer);
    // Each tag name is its own field-3 entry, so three names give three headers; a null list
    // writes nothing.
    List<string> tagnames = database.tagname;
    if (tagnames != null) {
      foreach (string tagname in tagnames) {
        ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
        ProtoWriter.WriteString(tagname, writer);
      }
    }
    WriteDataList(4, database.resourceList, writer);
    ProtoWriter.AppendExtensionData((IExtensible)database, writer);
  }

  private static Database Read(Database database, ProtoReader reader) {
    int field;
    while ((field = reader.ReadFieldHeader()) > 0) {
      if (database == null) {
        database = CreateDatabase(reader);
      }
      switch (field) {
        case 1:
          database.revision = reader.ReadInt32();
          break;
        case 2:
          ReadDataList(database.assetBundleList, reader);
          break;
        case 3: {
          List<string> tagnames = database.tagname;
          if (tagnames == null) {
            tagnames = new List<string>();
          }
          // Consecutive entries with the same field number are gathered in one pass:
          // TryReadFieldHeader consumes the next header only when it matches, e.g. three field-3
          // headers in a row give three Add calls.
          int fieldNumber = reader.FieldNumber;
          do {
            tagnames.Add(reader.ReadString());
          } while (reader.TryReadFieldHeader(fieldNumber));
          break;
        }
        case 4:
          ReadDataList(database.resourceList, reader);
          break;
        default:
          reader.AppendExtensionData((IExtensible)database);
          break;
      }
    }
    if (database == null) {
      database = CreateDatabase(reader);
    }
    return database;
  }

  private static Database CreateDatabase(ProtoReader reader) {
    Database database = new Database();
    ProtoReader.NoteObject(database, reader);
    return database;
  }

  // Url

  private static void Write(Url url, ProtoWriter writer) {
    if (url.GetType() != typeof(Url)) {
      ThrowUnexpectedSubtype(typeof(Url), url.GetType());
    }
    ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
    ProtoWriter.WriteInt32(url.revision, writer);
    WriteOptionalString(2, url.url, writer);
    Url.State state = url.state;
    // Complete is not written, so a reader missing field 3 keeps whatever state the Url already
    // had.
    if (state != Url.State.Complete) {
      ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
      WriteStateValue(state, writer);
    }
    ProtoWriter.AppendExtensionData((IExtensible)url, writer);
  }

  private static Url Read(Url url, ProtoReader reader) {
    int field;
    while ((field = reader.ReadFieldHeader()) > 0) {
      if (url == null) {
        url = CreateUrl(reader);
      }
      switch (field) {
        case 1:
          url.revision = reader.ReadInt32();
          break;
        case 2: {
          string address = reader.ReadString();
          if (address != null) {
            url.url = address;
          }
          break;
        }
        case 3:
          url.state = Read(default(Url.State), reader);
          break;
        default:
          reader.AppendExtensionData((IExtensible)url);
          break;
      }
    }
    if (url == null) {
      url = CreateUrl(reader);
    }
    return url;
  }

  private static Url CreateUrl(ProtoReader reader) {
    Url url = new Url();
    ProtoReader.NoteObject(url, reader);
    return url;
  }

  // Url.State

  private static void Write(Url.State state, ProtoWriter writer) {
    ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
    WriteStateValue(state, writer);
  }

  /// <summary>
  /// Only Complete and QueryComplete are accepted; any other value makes the writer throw.
  /// </summary>
  private static void WriteStateValue(Url.State state, ProtoWriter writer) {
    switch (state) {
      case Url.State.Complete:
      case Url.State.QueryComplete:
        ProtoWriter.WriteInt32((int)state, writer);
        break;
      default:
        ProtoWriter.ThrowEnumException(writer, state);
        break;
    }
  }

  private static Url.State Read(Url.State state, ProtoReader reader) {
    // Only wire values 1 and 2 are valid; 0 or any other number throws, since neither state maps
    // to 0.
    int value = reader.ReadInt32();
    switch (value) {
      case 1:
        return Url.State.Complete;
      case 2:
        return Url.State.QueryComplete;
      default:
        reader.ThrowEnumException(typeof(Url.State), value);
        return default(Url.State);
    }
  }

  // UrlList

  private static void Write(UrlList urlList, ProtoWriter writer) {
    if (urlList.GetType() != typeof(UrlList)) {
      ThrowUnexpectedSubtype(typeof(UrlList), urlList.GetType());
    }
    List<Url> urls = urlList.url;
    if (urls != null) {
      foreach (Url url in urls) {
        // Each Url is written as a length-delimited field-1 sub-item; StartSubItem and EndSubItem
        // must bracket the nested write so that the length prefix can be filled in.
        ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
        SubItemToken token = ProtoWriter.StartSubItem(url, writer);
        Write(url, writer);
        ProtoWriter.EndSubItem(token, writer);
      }
    }
    ProtoWriter.AppendExtensionData((IExtensible)urlList, writer);
  }

  private static UrlList Read(UrlList urlList, ProtoReader reader) {
    int field;
    while ((field = reader.ReadFieldHeader()) > 0) {
      if (urlList == null) {
        urlList = CreateUrlList(reader);
      }
      if (field == 1) {
        List<Url> urls = urlList.url;
        if (urls == null) {
          urls = new List<Url>();
        }
        int fieldNumber = reader.FieldNumber;
        do {
          SubItemToken token = ProtoReader.StartSubItem(reader);
          // Passing null makes Read create a fresh Url for every entry instead of reusing one
          // object.
          Url url = Read((Url)null, reader);
          ProtoReader.EndSubItem(token, reader);
          urls.Add(url);
        } while (reader.TryReadFieldHeader(fieldNumber));
      } else {
        reader.AppendExtensionData((IExtensible)urlList);
      }
    }
    if (urlList == null) {
      urlList = CreateUrlList(reader);
    }
    return urlList;
  }

  private static UrlList CreateUrlList(ProtoReader reader) {
    UrlList urlList = new UrlList();
    ProtoReader.NoteObject(urlList, reader);
    return urlList;
  }

  // Shared helpers

  private static void WriteOptionalString(int field, string value, ProtoWriter writer) {
    // A null string is left off the wire entirely, and the reader then leaves its field unchanged.
    if (value != null) {
      ProtoWriter.WriteFieldHeader(field, WireType.String, writer);
      ProtoWriter.WriteString(value, writer);
    }
  }

  private static void WriteInt32List(int field, List<int> values, ProtoWriter writer) {
    if (values == null) {
      return;
    }
    foreach (int value in values) {
      ProtoWriter.WriteFieldHeader(field, WireType.Variant, writer);
      ProtoWriter.WriteInt32(value, writer);
    }
  }

  private static void ReadInt32List(List<int> values, ProtoReader reader) {
    if (values == null) {
      values = new List<int>();
    }
    // A String wire type means the packed form, one length-prefixed block of varints, e.g. a
    // 3-byte block holding 1, 2, 3 adds three values; otherwise the values arrive as repeated
    // varint fields.
    if (reader.WireType == WireType.String) {
      SubItemToken token = ProtoReader.StartSubItem(reader);
      // HasSubValue reports false once the packed block's bytes are used up.
      while (ProtoReader.HasSubValue(WireType.Variant, reader)) {
        values.Add(reader.ReadInt32());
      }
      ProtoReader.EndSubItem(token, reader);
    } else {
      int fieldNumber = reader.FieldNumber;
      do {
        values.Add(reader.ReadInt32());
      } while (reader.TryReadFieldHeader(fieldNumber));
    }
  }

  private static void WriteDataList(int field, List<Data> items, ProtoWriter writer) {
    if (items == null) {
      return;
    }
    foreach (Data item in items) {
      // Each Data is its own length-delimited entry under the same field number, so the reader
      // below treats a run of matching headers as one list.
      ProtoWriter.WriteFieldHeader(field, WireType.String, writer);
      SubItemToken token = ProtoWriter.StartSubItem(item, writer);
      Write(item, writer);
      ProtoWriter.EndSubItem(token, writer);
    }
  }

  private static void ReadDataList(List<Data> items, ProtoReader reader) {
    if (items == null) {
      items = new List<Data>();
    }
    int fieldNumber = reader.FieldNumber;
    do {
      // Every element is read inside its own sub-item, so the nested Read stops at that element's
      // end rather than at the end of the outer message.
      SubItemToken token = ProtoReader.StartSubItem(reader);
      Data item = Read((Data)null, reader);
      ProtoReader.EndSubItem(token, reader);
      items.Add(item);
    } while (reader.TryReadFieldHeader(fieldNumber));
  }
}
