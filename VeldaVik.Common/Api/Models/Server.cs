/*
 * Stream server details returned by GetServer, with the stream URL, format, protocols and quality
 * all kept as strings.
 */
namespace VeldaVik.Common.Api.Models
{
    public class Server
    {
        public string TitleChannel { get; set; }
        public string TitleServer { get; set; }
        public string UidServer { get; set; }
        public string UrlStream { get; set; }
        public string Format { get; set; }
        public string Protocols { get; set; }
        public string Quality { get; set; }
        public string Broadcast { get; set; }
    }
}
