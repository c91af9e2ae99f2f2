/*
 * Distinguishes a successful API call from API, parse and network failures.
 */
namespace VeldaVik.Common.Api.Enums
{
    public enum ApiResponseStatus
    {
        Success,
        ApiError,
        ParseError,
        NetworkError
    }
}
