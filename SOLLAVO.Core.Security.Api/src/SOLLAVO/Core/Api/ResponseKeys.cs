namespace SOLLAVO.Core.Api
{
    /// <summary>The short answer { responseKey, responseType, responseMessage } that some actions send as JSON.</summary>
    public class a<T1, T2, T3>
    {
        public a(T1 responseKey, T2 responseType, T3 responseMessage)
        {
            this.responseKey = responseKey;
            this.responseType = responseType;
            this.responseMessage = responseMessage;
        }

        public T1 responseKey { get; set; }
        public T2 responseType { get; set; }
        public T3 responseMessage { get; set; }
    }
}
