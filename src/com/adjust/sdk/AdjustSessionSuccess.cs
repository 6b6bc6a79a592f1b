/*
 * Holds the details of a successful session: an identifier, a message, a timestamp and a JSON
 * response as a string-keyed dictionary.
 */
using System.Collections.Generic;

namespace com.adjust.sdk
{
    public class AdjustSessionSuccess
    {
        public string Adid { get; set; }
        public string Message { get; set; }
        public string Timestamp { get; set; }
        public Dictionary<string, object> JsonResponse { get; set; }

        public void BuildJsonResponseFromString(string jsonResponseString)
        {
        }

        public string GetJsonResponse()
        {
            return null;
        }
    }
}
