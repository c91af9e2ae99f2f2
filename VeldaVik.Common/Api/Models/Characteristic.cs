/*
 * Named characteristic of a channel, the element type of Channel.DynamicCharacteristic, with only
 * string fields.
 */
namespace VeldaVik.Common.Api.Models
{
    public class Characteristic
    {
        public string Uid { get; set; }
        public string Prefix { get; set; }
        public string Title { get; set; }
        public string PrefixTemplate { get; set; }
        public string Value { get; set; }
    }
}
