/*
 * Generic response envelope holding a status, a result payload and an error code.
 */
namespace VeldaVik.Common.Api.Models
{
    public class Response<T>
    {
        public int Status { get; set; }
        public T Result { get; set; }
        public int ErrorCode { get; set; }
    }
}
