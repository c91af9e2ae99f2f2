/*
 * Pairs a status with an optional result, which defaults to null because T must be a reference
 * type.
 */
using VeldaVik.Common.Api.Enums;

namespace VeldaVik.Common.Api
{
    public class ApiResponse<T>
        where T: class 
    {
        public ApiResponseStatus Status { get; }
        public T Result { get; }

        public ApiResponse(ApiResponseStatus status, T result = null)
        {
            Status = status;
            Result = result;
        }
    }
}
