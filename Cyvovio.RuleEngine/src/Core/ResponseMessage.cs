namespace Cyvovio.Core
{
    /// <summary>
    /// Outcome of a call to the web service; the data itself travels beside it.
    /// </summary>
    public class ResponseMessage
    {
        public ResponseMessage(bool isSuccessful, string message = "")
        {
            IsSuccessful = isSuccessful;
            Message = message;
        }

        public bool IsSuccessful { get; }

        public string Message { get; }
    }
}
