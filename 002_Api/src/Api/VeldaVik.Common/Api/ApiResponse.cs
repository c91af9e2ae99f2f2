using VeldaVik.Common.Api.Enums;

namespace VeldaVik.Common.Api
{
    public class ApiResponse<T>
    {
        public ApiResponseStatus Status { get; set; }
        public T Data { get; set; }
    }
}
