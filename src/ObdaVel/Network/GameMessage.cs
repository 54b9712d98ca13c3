/*
 * Pairs a decoded GG_Header with its protobuf body. Type, CmdType and ResponseResult read header
 * fields and return -1 when the header is null, as after the parameterless constructor. The time
 * field starts as default(DateTime), and nothing in this class assigns it.
 */
using System;

using ProtoBuf;

using GG_MsgType;
using GG_MsgHeader;

namespace ObdaVel.Network
{
    public class GameMessage
    {
        private GG_Header header = null;
        private IExtensible msg = null;
        public DateTime time = new DateTime();

        public GameMessage(GG_Header initHeader, IExtensible initMsg)
        {
            this.header = initHeader;
            this.msg = initMsg;
        }

        public GameMessage()
            : this(null, null)
        {

        }

        public int Type
        {
            get
            {
                // Returns -1 as the fallback whenever there is no header, so a caller can't tell a
                // missing header from a header whose field is -1.
                return (null != header) ? header.type : -1;
            }
        }

        public int CmdType
        {
            get
            {
                return (null != header) ? header.cmdtype : -1;
            }
        }

        public int ResponseResult
        {
            get
            {
                return (null != header) ? header.responseResult : -1;
            }
        }

        public GG_Header Header
        {
            get
            {
                return header;
            }
            set
            {
                header = value;
            }
        }

        public IExtensible Msg
        {
            get
            {
                return msg;
            }
            set
            {
                msg = value;
            }
        }
    }
}
