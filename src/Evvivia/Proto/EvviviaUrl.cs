/*
 * Defines the protobuf-net contracts for one catalogue address and for a list of them, each
 * property bound to its wire field by its ProtoMember tag. Url carries a required revision and
 * url, plus an optional state whose enum has no zero member. Both classes keep the fields they do
 * not declare through IExtensible, so those fields survive a read followed by a rewrite.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Evvivia.Proto
{
    /// <summary>
    /// One address of the catalogue, as EvmeLor reads and writes it: revision (1), url (2) and
    /// state (3, left out when Complete).
    /// </summary>
    [ProtoContract(Name = @"Url")]
    [global::System.Serializable]
    public class Url : IExtensible
    {
        private int _revision;
        private string _url;
        /// <summary>
        /// Starts at Complete because State has no member at zero, so default(State) would be a
        /// value with no name.
        /// </summary>
        private Url.State _state = Url.State.Complete;
        private IExtension extensionObject;

        /// <summary>
        /// TwosComplement writes a plain varint, so a negative revision takes ten bytes on the
        /// wire.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"revision", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int revision
        {
            get { return _revision; }
            set { _revision = value; }
        }

        [ProtoMember(2, IsRequired = true, Name = @"url", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string url
        {
            get { return _url; }
            set { _url = value; }
        }

        [ProtoMember(3, IsRequired = false, Name = @"state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public Url.State state
        {
            get { return _state; }
            set { _state = value; }
        }

        [global::ProtoBuf.ProtoContract(Name = @"State")]
        public enum State
        {
            [global::ProtoBuf.ProtoEnum(Name = @"Complete", Value = 1)]
            Complete = 1,

            [global::ProtoBuf.ProtoEnum(Name = @"QueryComplete", Value = 2)]
            QueryComplete = 2
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [ProtoContract(Name = @"UrlList")]
    [global::System.Serializable]
    public class UrlList : IExtensible
    {
        /// <summary>
        /// Get-only and created once, so reading repeated field 1 appends to this list rather than
        /// replacing it.
        /// </summary>
        private readonly List<Url> _url = new List<Url>();
        private IExtension extensionObject;

        [ProtoMember(1, Name = @"url", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<Url> url
        {
            get { return _url; }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
