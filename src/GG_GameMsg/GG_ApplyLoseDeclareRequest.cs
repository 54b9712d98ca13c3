/*
 * Defines a protobuf-net message with an optional user id and room id, plus a repeated card group
 * list under tag 3. Zero ids are omitted from the output, and the list is emitted element by
 * element.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;
using System.ComponentModel;
namespace GG_GameMsg
{
    [Serializable, ProtoContract(Name = "GG_ApplyLoseDeclareRequest")]
    public class GG_ApplyLoseDeclareRequest : IExtensible
    {
        private int _userId;
        private int _roomId;
        /// <summary>
        /// Created with the object and never replaced, so callers add groups through the property.
        /// Decoding appends to whatever the list already holds.
        /// </summary>
        private readonly List<PB_CardGroup> _cardGroup = new List<PB_CardGroup>();
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name = "userId", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int userId
        {
            get { return _userId; }
            set { _userId = value; }
        }
        [ProtoMember(2, IsRequired = false, Name = "roomId", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int roomId
        {
            get { return _roomId; }
            set { _roomId = value; }
        }
        [ProtoMember(3, Name = "cardGroup", DataFormat = DataFormat.Default)]
        public List<PB_CardGroup> cardGroup
        {
            get { return _cardGroup; }
        }
            
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
