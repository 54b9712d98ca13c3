/*
 * Carries the outcome of an HTTP exchange as a JSON-mappable object. It holds a result flag from
 * HttpRespCode, the status code, the tag, module and body strings, and slots for the code and
 * result of an extra parse step. Codes from 301 upward fall into bands of twenty.
 */
using Gaple;
using Newtonsoft.Json.Linq;
using ObdaVel.Json;

namespace ObdaVel.Http
{
    public enum HttpRespCode
    {
        FAILED          = 0,
        SUCCESS         = 1,

        REQUST_WRAPPER_EXCEPTION    = 301,
        POST_EXCEPTION              = 302,
        CODE_CLIENT_COMMAND_RELATIVE = 303,
        NULL_RESPONSE               = 321,
        HTTP_STATUS_ERROR           = 322,
        NULL_CONTENT_STRING         = 341,
        URL_DECODE_FAILED           = 342,
        DECRYPT_FAILED              = 343,
        PARSE_JSON_FAILED           = 344,
        NETWORK_TIMEOUT             = 361,
        NETWORK_DISCONNECTED        = 362
    }

    public class HttpResponseData : JsonInterface
    {
        public string tag;
        public int statusCode;
        public HttpRespCode flag;
        public string moudle;
        public string responseBody;
        public string respParamData;
        public int extParseCode;
        public object extParsedObj;

        /// <summary>
        /// The strings start empty and the flag starts as FAILED; respParamData and extParsedObj
        /// stay null and extParseCode stays 0.
        /// </summary>
        public HttpResponseData() : base()
        {
            tag = "";
            statusCode = 0;
            flag = HttpRespCode.FAILED;
            moudle = "";
            responseBody = "";
        }

        public HttpResponseData( HttpRespCode f) : this()
        {
            flag = f;
        }

        /// <summary>
        /// Replaces the base class's JSON output. The flag prints by name, and a value outside the
        /// enum gives null, which string.Format renders as empty.
        /// </summary>
        public override string ToString()
        {
            return string.Format("tag:{0}, statusCode:{1}, flag:{2}, moudle:{3}, responseBody:{4}",
                tag, statusCode, System.Enum.GetName(typeof(HttpRespCode), flag), moudle, responseBody);
        }
    }
}
