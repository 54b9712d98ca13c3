/*
 * Frames protobuf messages as a 4-byte big-endian header length, then the encrypted serialized
 * GG_Header, then the serialized body, which is not encrypted. encode builds such a frame. decode
 * parses one frame starting at offset and returns 0 with rcvMsg set, or -1 with rcvMsg null for
 * both incomplete and malformed input. The header's length field tells decode where the body ends,
 * and its type field decides whether GGGameMsgFactory decodes the body as a request or a response.
 */
using System;
using UnityEngine;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Net;
using ProtoBuf;

using ObdaVel.Network.Security;
using GG_MsgType;
using GG_MsgHeader;
using GG_HallCmd;
using GG_GameCmd;
using GG_SystemCmd;

namespace ObdaVel.Network
{
    public class GameNetworkPacker
    {
        public GameNetworkPacker()
        {

        }

        /// <summary>
        /// SimpleDecrypt first reverses the header encryption over headerLen bytes at offset. The
        /// plain bytes are then copied into a rewound stream and deserialized as GG_Header.
        /// </summary>
        private static GG_Header _parseHeaderFromBytes(byte[] buffer, int offset, int headerLen)
        {
            byte[] outputBuffer = NetworkSecurity.SimpleDecrypt(buffer, offset, headerLen);
            GG_Header rcvHeader = null;

            MemoryStream stream = new MemoryStream();
            stream.Write(outputBuffer, 0, outputBuffer.Length);
            stream.Seek(0, SeekOrigin.Begin);
            rcvHeader = Serializer.Deserialize<GG_Header>(stream);

            return rcvHeader;
        }

        /// <summary>
        /// bufLen is the number of bytes available from offset. The return value does not report
        /// how much was consumed, and one frame spans 4 + headLen + header.length bytes. Example:
        /// headLen 10 and header.length 12 need bufLen of at least 26, while bufLen 20 fails the
        /// body check because 20 - 4 - 10 = 6 is less than 12.
        /// </summary>
        public static int decode(byte[] buffer, int offset, int bufLen,out GameMessage rcvMsg)
        {
            if (bufLen < 4)
            {
                rcvMsg = null;
                return -1; // need more data;
            }

            int headLen = 0;
            headLen = BitConverter.ToInt32(buffer, offset);
            // BitConverter reads the prefix in machine byte order, and NetworkToHostOrder converts
            // it from big-endian wire order, so the bytes 00 00 00 0A give 10.
            headLen = IPAddress.NetworkToHostOrder(headLen);
            if (headLen <= 0)
            {
                rcvMsg = null;
                return -1;//package is wrong ...
            }
            // Checking the length before parsing keeps the decrypt from reading header bytes that
            // have not arrived yet.
            if (headLen > bufLen - 4)
            {
                rcvMsg = null;
                return -1; // need more data;
            }
            GG_Header header = _parseHeaderFromBytes(buffer, offset+4, headLen);
            // A zero body length passes this check and produces an empty payload. Only a missing
            // header or a negative length is rejected.
            if (null == header || header.length < 0)
            {
                rcvMsg = null;
                return -1;//package is wrong ...
            }
            IExtensible msg = null;
            int msgLen = header.length;
            if (msgLen > bufLen - 4 - headLen)
            {
                rcvMsg = null;
                return -1; // need more data;
            }
            byte[] msgPayload = new byte[msgLen];
            Array.Copy(buffer,
                        offset + 4 + headLen,//read start index
                        msgPayload,
                        0,//write start index
                        msgLen);
            // Any type without the request mask bit, including notify and heartbeat types, is
            // decoded through the response table. An unregistered cmdtype leaves msg null, but
            // decode still returns 0.
            if (isRequest(header.type))
            {
                msg = GGGameMsgFactory.makeRequestFrom(header.cmdtype, msgPayload);
            }
            else
            {
                msg = GGGameMsgFactory.makeResponseFrom(header.cmdtype, msgPayload);
            }           
            rcvMsg = new GameMessage(header, msg);
            return 0;
        }


        /// <summary>
        /// Serializes the body alone, and its byte count becomes header.length.
        /// </summary>
        private static byte[] _getMsgPayloadBytes(IExtensible inputMsg)
        {
            MemoryStream protoStream = new MemoryStream();
            Serializer.Serialize(protoStream, inputMsg);
            byte[] outputBuffer = protoStream.ToArray();
            protoStream.Close();
            return outputBuffer;
        }

        /// <summary>
        /// Only the header is encrypted, and cmdtype is passed to SimpleEncrypt along with the
        /// serialized bytes.
        /// </summary>
        private static byte[] _getHeaderBytes(GG_Header msgHeader)
        {
            MemoryStream headerStream = new MemoryStream();
            Serializer.Serialize(headerStream, msgHeader);
            byte[] headerOutputBuffer = headerStream.ToArray();
            headerStream.Close();
            byte[] headerSendBuffer = NetworkSecurity.SimpleEncrypt(headerOutputBuffer, 0, headerOutputBuffer.Length, msgHeader.cmdtype);
            return headerSendBuffer;
        }

        // cmdType -> cmd  for send request
        // type, result -> for send response
        public static byte[] encode(int cmdType, int type, int result, int sequence, IExtensible inputMsg)
        {
            // A null message returns null, and no frame is built.
            if (null == inputMsg)
            {
                return null;
            }
            //1.protobuf msg
            byte[] msgPayloadBuffer = _getMsgPayloadBytes(inputMsg);
            int msgPayloadLen = msgPayloadBuffer.Length;

            //2.msg header
            GG_Header sendMsgHeader = new GG_Header();
            sendMsgHeader.cmdtype = cmdType;
            sendMsgHeader.type = type;
            sendMsgHeader.sequenceid = sequence;
            sendMsgHeader.length = msgPayloadLen;
            //send
            sendMsgHeader.responseResult = result;
            // checkResult is the bitwise OR of five fields. For example, cmdtype 5, type 2,
            // sequence 8, length 0 and result 0 give 5|2|8 = 15.
            sendMsgHeader.checkResult = sendMsgHeader.cmdtype |
                                        sendMsgHeader.type |
                                        sendMsgHeader.sequenceid |
                                        sendMsgHeader.length | sendMsgHeader.responseResult;
            byte[] headerSendBuffer = _getHeaderBytes(sendMsgHeader);
            int headerSendLen = headerSendBuffer.Length;

            //3.final buffer = header length(4bytes) header + msg payload
            
            headerSendLen = IPAddress.HostToNetworkOrder(headerSendLen);
            // On a little-endian host, the byte-swapped value comes out as big-endian bytes, so a
            // 10-byte header gets the prefix 00 00 00 0A, which decode reads back as 10.
            byte[] headerLenBytes = BitConverter.GetBytes(headerSendLen);

            // The total size is 4 + header + body. For example, 4 + 10 + 12 = 26, which matches
            // the span decode requires.
            byte[] sendBuffer = new byte[headerLenBytes.Length + headerSendBuffer.Length+ msgPayloadBuffer.Length];
            
            headerLenBytes.CopyTo(sendBuffer, 0);
            headerSendBuffer.CopyTo(sendBuffer, headerLenBytes.Length);
            msgPayloadBuffer.CopyTo(sendBuffer, headerLenBytes.Length + headerSendBuffer.Length);

            return sendBuffer;
        }

        public static bool isRequest(int msgType)
        {
            // Returns true when any bit of the request mask is set in msgType. isResponse and
            // isNotify test their own masks the same way.
            return (msgType & Convert.ToInt32(GG_EnumMsgType.GG_REQUEST_MASK)) > 0;
        }

        public static bool isResponse(int msgType)
        {
            return (msgType & Convert.ToInt32(GG_EnumMsgType.GG_RESPONSE_MASK)) > 0;
        }
        public static bool isNotify(int msgType)
        {
            return (msgType & Convert.ToInt32(GG_EnumMsgType.GG_NOFIFY_MASK)) > 0;
        }

        public static bool isHeartbeat(int msgType)
        {
            // Unlike the mask tests above, this needs exact equality with the heartbeat response
            // value, so extra bits make it false.
            return Convert.ToInt32(GG_EnumMsgType.GG_HEARTBEAT_RESPONSE) == msgType;
        }
    }
}
