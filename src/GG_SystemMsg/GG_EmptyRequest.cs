using System;
using ProtoBuf;
namespace GG_SystemMsg
{
    /// <summary>
    /// Carries no fields; used where the command alone is the message, such as session open and reopen.
    /// </summary>
    [Serializable, ProtoContract(Name = "GG_EmptyRequest")]
    public class GG_EmptyRequest : IExtensible
    {
        private IExtension extensionObject;


        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
