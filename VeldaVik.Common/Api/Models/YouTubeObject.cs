/*
 * Declares an empty model type that has no members or behavior.
 */
namespace VeldaVik.Common.Api.Models
{
    public class YouTubeObject
    {
    }
}
