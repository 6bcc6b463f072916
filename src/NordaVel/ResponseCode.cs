/*
 * Named integer status codes with the standard HTTP values, for comparison with Response.code.
 */
namespace NordaVel
{
    public static class ResponseCode
    {
        public const int OK = 200;
        public const int CREATED = 201;
        public const int BAD_REQUEST = 400;
        public const int CONFLICT = 409;
        public const int SERVICE_UNAVAILABLE = 503;
    }
}
