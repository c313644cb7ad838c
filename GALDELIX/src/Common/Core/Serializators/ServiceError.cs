using Newtonsoft.Json.Linq;

namespace GALDELIX.Common.Core.Serializators
{
    /// <summary>
    /// A reply of the service read as an error: its "error" is either an object with
    /// "error_msg" (the API form) or a plain string (the upload servers' form).
    /// </summary>
    public class ServiceError
    {
        /// <summary>
        /// The error's text; a reply that holds no "error" is no error, and its message is the
        /// reply itself, so a caller reading the message gets the result unchanged.
        /// </summary>
        public string Message { get; private set; }

        public static ServiceError Parse(string json)
        {
            var error = JToken.Parse(json)["error"];
            if (error == null)
                return new ServiceError { Message = json };
            return new ServiceError { Message = error.Type == JTokenType.Object ? (string)error["error_msg"] : (string)error };
        }
    }
}
