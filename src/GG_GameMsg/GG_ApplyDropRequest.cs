/*
 * Defines a protobuf-net message holding a user id (tag 1) and a room id (tag 2). Either one left
 * at 0 is omitted when encoding and read back as 0 when absent.
 */
using System;
using ProtoBuf;
using System.ComponentModel;
namespace GG_GameMsg
{
    [Serializable, ProtoContract(Name = "GG_ApplyDropRequest")]
    public class GG_ApplyDropRequest : IExtensible
    {
        private int _userId;
        private int _roomId;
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

        /// <summary>
        /// Explicit interface member that protobuf-net calls to reach the extension store. The
        /// store is allocated only when createIfMissing is true.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
