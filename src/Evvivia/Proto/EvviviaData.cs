/*
 * Declares protobuf-net contracts for a binary manifest. Each Data record describes one entry with
 * its path, name, size, checksum fields, tag and dependency numbers, and an edit state. A Database
 * groups these records into two lists, alongside a revision number and a list of tag name strings.
 * The ProtoMember tag numbers alone decide the wire layout, so the order of declarations in a
 * class has no effect on it. Both classes implement IExtensible so that fields with unknown tags
 * survive a read and write cycle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;

namespace Evvivia.Proto
{
    /// <summary>
    /// Each property's wire identity is its ProtoMember number, and md5 uses tag 10 while
    /// objectName uses tag 11. Renumbering or reusing a tag therefore breaks reading of previously
    /// written data. Members marked IsRequired are written even when they hold their default value.
    /// </summary>
    [ProtoContract(Name = @"Data")]
    [global::System.Serializable]
    public class Data : IExtensible
    {
        private int _id;
        private string _filepath;
        private string _name;
        private int _size;
        private uint _crc = 0u;
        private string _md5;
        /// <summary>
        /// This initializer equals the DefaultValue on priority, so when a zero priority is left
        /// out of the stream on write, a reader still ends with zero.
        /// </summary>
        private int _priority = 0;
        /// <summary>
        /// These lists are created once and exposed without setters, so protobuf-net fills them by
        /// adding elements to the existing instance, and callers also change their contents rather
        /// than replacing them. No packed format is requested, so each integer is written as its
        /// own field entry.
        /// </summary>
        private readonly List<int> _tagid = new List<int>();
        private readonly List<int> _dependencie = new List<int>();
        private Data.State _state = Data.State.NONE;
        private string _objectName;
        /// <summary>
        /// Holds the extension data that protobuf-net attaches when it meets field tags not
        /// declared in this class. It stays null until requested with createIfMissing set.
        /// </summary>
        private IExtension extensionObject;
        /// <summary>
        /// 流水号  主键, 仅仅用作表示
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        ///  AB包文件路径
        /// </summary>
      
        [ProtoMember(2, IsRequired = true, Name = @"filepath", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string filepath
        {
            get { return _filepath; }
            set { _filepath = value; }
        }

        /// <summary>
        /// 相对路径 信息的载体
        /// </summary>
        [ProtoMember(3, IsRequired = true, Name = @"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        ///  文件大小 ，单位 byte
        /// </summary>
       
        [ProtoMember(4, IsRequired = true, Name = @"size", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int size
        {
            get { return _size; }
            set { _size = value; }
        }

        /// <summary>
        /// Crc 校验 ,用于辅助MD5 暂时不用
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"crc", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(0L)]
        public uint crc
        {
            get { return _crc; }
            set { _crc = value; }
        }

        /// <summary>
        /// MD5
        /// </summary>
        [ProtoMember(10, IsRequired = true, Name = @"md5", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string md5
        {
            get { return _md5; }
            set { _md5 = value; }
        }

        /// <summary>
        /// 优先级 暂时不用. 用作尺寸预测 ，根据项目实现扩展
        /// </summary>
        
        [ProtoMember(6, IsRequired = false, Name = @"priority", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int priority
        {
            get { return _priority; }
            set { _priority = value; }
        }

        /// <summary>
        /// 换在标签 数字 ，一个数字代表一个标签。清单另开一个地方保持。
        /// </summary>
        [ProtoMember(7, Name = @"tagid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public List<int> tagid
        {
            get { return _tagid; }
        }

        /// <summary>
        ///  ab包 的依赖 
        /// </summary>
        [ProtoMember(8, Name = @"dependencie", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public List<int> dependencie
        {
            get { return _dependencie; }
        }

        /// <summary>
        /// Declared after dependencie but numbered 11, past md5's 10. Any new member must take a
        /// number not yet used in this class.
        /// </summary>
        [ProtoMember(11, IsRequired = true, Name = @"objectName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string objectName
        {
            get { return _objectName; }
            set { _objectName = value; }
        }

        /// <summary>
        /// 预留 打成AB包之前的个人修改状态， 比如 修改，删除 ，新增 
        /// </summary>
        [DefaultValue(Data.State.NONE)]
        [ProtoMember(9, IsRequired = false, Name = @"state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]

        public Data.State state
        {
            get { return _state; }
            set { _state = value; }
        }

        /// <summary>
        /// Each ProtoEnum value equals its C# constant, so the integer written for state is the
        /// enum's numeric value. NONE is 0, which is also the field's declared default, so it is
        /// normally omitted from the stream.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name = @"State")]
        public enum State
        {

            [global::ProtoBuf.ProtoEnum(Name = @"NONE", Value = 0)]
            NONE = 0,

            [global::ProtoBuf.ProtoEnum(Name = @"ADD", Value = 1)]
            ADD = 1,

            [global::ProtoBuf.ProtoEnum(Name = @"UPDATE", Value = 2)]
            UPDATE = 2,

            [global::ProtoBuf.ProtoEnum(Name = @"LATEST", Value = 3)]
            LATEST = 3,

            [global::ProtoBuf.ProtoEnum(Name = @"DELETE", Value = 4)]

            DELETE = 4
        }
        /// <summary>
        /// Explicit interface implementation that protobuf-net calls to reach the extension holder.
        /// The shared helper creates the object in the referenced field only when createIfMissing
        /// is true.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    [ProtoContract(Name = @"Database")]
    [global::System.Serializable]
    public class Database : IExtensible
    {
        /// <summary>
        /// assetBundleList and resourceList carry Data records as nested messages under tags 2 and
        /// 4. Like the lists in Data, they are filled in place during deserialization.
        /// </summary>
        private readonly List<Data> _assetBundleList = new List<Data>();
        private int _revision;
        private readonly List<string> _tagname = new List<string>();
        private readonly List<Data> _resourceList = new List<Data>();
        private IExtension extensionObject;

        /// <summary>
        ///  描述数据中心迭代修改版本
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"revision", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]

        public int revision
        {
            get { return _revision; }
            set { _revision = value; }
        }

        /// <summary>
        ///  所有的打包的AB包信息 list
        /// </summary>
        
        [ProtoMember(2, Name = @"assetBundleList", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<Data> assetBundleList
        {
            get { return _assetBundleList; }

        }

        /// <summary>
        /// 用string  tag  更直观。项目日后不能修改。
        /// </summary>
        [ProtoMember(3, Name = @"tagname", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<string> tagname
        {
            get { return _tagname; }

        }

       
        [ProtoMember(4, Name = @"resourceList", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<Data> resourceList
        {
            get { return _resourceList; }

        }


        /// <summary>
        /// Same lazy extension lookup as in Data, backed by this class's own extensionObject field.
        /// Unknown Database-level fields are therefore kept apart from those of the nested records.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
