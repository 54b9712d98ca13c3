/*
 * Holds a sent request unit and its response data together, so both can be passed on as one
 * object.
 */
namespace ObdaVel.Http
{
    public class HttpDelayResponse
    {
        public HttpSentUnit SentInfo;
        public HttpResponseData ResponseData;

        public HttpDelayResponse( HttpSentUnit request, HttpResponseData resp)
        {
            SentInfo = request;
            ResponseData = resp;
        }
    }
}
