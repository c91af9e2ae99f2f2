/*
 * Personal channel group with an id and a name, returned by GetPersonalGroups.
 */
namespace VeldaVik.Common.Api.Models
{
    public class PersonalGroup
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
