namespace SOLLAVO.Core.Api
{
    // The status and reason words of the API answer ({ status, reason, message, data }), under the
    // names that the controllers use for them; their text (ToString) is what is sent.

    public enum eResponseStatus { success, error }

    public enum ApiStatus { success, error }

    public enum eResponseErrors { exception }

    public enum ErrorCode { exception }

    public enum ApiErrorCodes { exception }

    public static class WebConfig
    {
        public enum Result { success, error }
    }

    public static class MyExceptions
    {
        public enum EnumExceptionTypes { exception }
    }
}
