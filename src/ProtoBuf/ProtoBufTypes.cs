/*
 * Declares protobuf-net's enums, extension interfaces and serializer contracts. An IExtensible
 * object hands out an IExtension whose BeginAppend/EndAppend and BeginQuery/EndQuery calls pair up
 * around a stream, and commit decides whether appended data is kept. IProtoSerializer reads and
 * writes at runtime and also emits the same work as IL, and IProtoTypeSerializer adds instance
 * creation and callbacks.
 */
using System;
using System.IO;

namespace ProtoBuf
{
    /// <summary>
    /// ZigZag maps -1 to 1 and 1 to 2, keeping small negatives short, while TwosComplement writes a
    /// negative int32 as a ten-byte varint.
    /// </summary>
    public enum DataFormat
    {
        Default = 0,
        ZigZag = 1,
        TwosComplement = 2,
        FixedSize = 3,
        Group = 4,
    }

    public interface IExtensible
    {
        IExtension GetExtensionObject(bool createIfMissing);
    }

    public interface IExtension
    {
        Stream BeginAppend();
        void EndAppend(Stream stream, bool commit);
        Stream BeginQuery();
        void EndQuery(Stream stream);
        int GetLength();
    }

    /// <summary>
    /// Chooses which members serialize without per-member attributes: none, public members, or all
    /// fields.
    /// </summary>
    public enum ImplicitFields
    {
        None = 0,
        AllPublic = 1,
        AllFields = 2,
    }

    /// <summary>
    /// Flags with power-of-two values, so options combine with |, e.g. Packed | Required is 3.
    /// </summary>
    [Flags]
    public enum MemberSerializationOptions
    {
        None = 0,
        Packed = 1,
        Required = 2,
        AsReference = 4,
        DynamicType = 8,
        OverwriteList = 16,
        AsReferenceHasValue = 32,
    }

    /// <summary>
    /// How a length prefix precedes a message: none, a base-128 varint, or four bytes little-endian
    /// or big-endian.
    /// </summary>
    public enum PrefixStyle
    {
        None = 0,
        Base128 = 1,
        Fixed32 = 2,
        Fixed32BigEndian = 3,
    }

    /// <summary>
    /// Values 0 to 18 match System.TypeCode, e.g. Boolean 3, DateTime 16 and String 18, so a
    /// TypeCode keeps its number here; types TypeCode lacks start at 100.
    /// </summary>
    internal enum ProtoTypeCode
    {
        Empty = 0,
        Unknown = 1,
        Boolean = 3,
        Char = 4,
        SByte = 5,
        Byte = 6,
        Int16 = 7,
        UInt16 = 8,
        Int32 = 9,
        UInt32 = 10,
        Int64 = 11,
        UInt64 = 12,
        Single = 13,
        Double = 14,
        Decimal = 15,
        DateTime = 16,
        String = 18,
        TimeSpan = 100,
        ByteArray = 101,
        Guid = 102,
        Uri = 103,
        Type = 104,
    }

    /// <summary>
    /// Units 0 to 5 run from days down to ticks; MinMax at 15 stands apart from them.
    /// </summary>
    internal enum TimeSpanScale
    {
        Days = 0,
        Hours = 1,
        Minutes = 2,
        Seconds = 3,
        Milliseconds = 4,
        Ticks = 5,
        MinMax = 15,
    }

    /// <summary>
    /// Values 0 to 5 are protobuf wire types held in a field key's low three bits, e.g. field 1 as
    /// String gives (1 &lt;&lt; 3) | 2 = 10; None and SignedVariant lie outside that range.
    /// </summary>
    public enum WireType
    {
        None = -1,
        Variant = 0,
        Fixed64 = 1,
        String = 2,
        StartGroup = 3,
        EndGroup = 4,
        Fixed32 = 5,
        SignedVariant = 8,
    }
}

namespace ProtoBuf.Compiler
{
    /// <summary>
    /// A deserializer receives the current value and returns the result, so it may replace the
    /// object, while a serializer returns nothing.
    /// </summary>
    internal delegate object ProtoDeserializer(object value, ProtoReader source);

    internal delegate void ProtoSerializer(object value, ProtoWriter dest);
}

namespace ProtoBuf.Meta
{
    public delegate void LockContentedEventHandler(object sender, LockContentedEventArgs args);

    public delegate void TypeFormatEventHandler(object sender, TypeFormatEventArgs args);
}

namespace ProtoBuf.Serializers
{
    using ProtoBuf.Compiler;
    using ProtoBuf.Meta;

    internal interface IProtoSerializer
    {
        Type ExpectedType { get; }
        void Write(object value, ProtoWriter dest);
        object Read(object value, ProtoReader source);
        /// <summary>
        /// These tell a caller whether Read needs the existing value passed in and whether its
        /// return must be stored back.
        /// </summary>
        bool RequiresOldValue { get; }
        bool ReturnsValue { get; }
        /// <summary>
        /// The Emit methods produce the same read and write as IL through CompilerContext, so a
        /// change to Write or Read needs the matching emit change.
        /// </summary>
        void EmitWrite(CompilerContext ctx, Local valueFrom);
        void EmitRead(CompilerContext ctx, Local entity);
    }

    internal interface IProtoTypeSerializer : IProtoSerializer
    {
        /// <summary>
        /// HasCallbacks lets a caller skip Callback for a stage that has none.
        /// </summary>
        bool HasCallbacks(TypeModel.CallbackType callbackType);
        bool CanCreateInstance();
        object CreateInstance(ProtoReader source);
        void Callback(object value, TypeModel.CallbackType callbackType, SerializationContext context);
        void EmitCallback(CompilerContext ctx, Local valueFrom, TypeModel.CallbackType callbackType);
        void EmitCreateInstance(CompilerContext ctx);
    }

    internal interface ISerializerProxy
    {
        IProtoSerializer Serializer { get; }
    }
}
