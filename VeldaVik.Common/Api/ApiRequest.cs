/*
 * Builds the URL for a call to a remote service module and action, plus an MD5 hash of that URL.
 * The immutable struct stores its parts, RequestUrl joins them through UrlFormat each time it is
 * read, and Hash hashes that string through CalculateMd5Hash.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VeldaVik.Common.Extensions;

namespace VeldaVik.Common.Api
{
    public struct ApiRequest
    {
        const string UrlFormat = "{0}/api/{1}/{2}/{3}?dataFormat={4}";

        string BaseUrl { get; }

        /// <summary>
        /// Name of the service module on the remote server
        /// </summary>
        string ModuleName { get; }

        /// <summary>
        ///  Name of the service action on the remote server
        /// </summary>
        string ServiceName { get; }

        string DataFormat { get; }

        IList<string> RequestParams { get; }

        /// <summary>
        /// Null or empty entries are skipped, and each kept parameter is followed by a slash, so
        /// ["a", "", "b"] gives "a/b/"; a null or empty list gives an empty string.
        /// </summary>
        string ParamsString
        {
            get
            {
                if (RequestParams == null
                    || RequestParams.Count == 0)
                {
                    return string.Empty;
                }
                var sb = new StringBuilder(string.Empty);
                foreach (var param
                    in RequestParams.Where(q => !string.IsNullOrEmpty(q)))
                {
                    sb.AppendFormat("{0}/", param);
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// With base "host", module "m", action "s" and params ["a"], this reads
        /// "host/api/m/s/a/?dataFormat=json"; with no params it reads
        /// "host/api/m/s/?dataFormat=json".
        /// </summary>
        public string RequestUrl =>
            string.Format(UrlFormat, BaseUrl, ModuleName, ServiceName, ParamsString, DataFormat);

        public string Hash => RequestUrl.CalculateMd5Hash();

        public ApiRequest(string baseUrl, string moduleName, string serviceName,
            IList<string> requestParams = null, string dataFormat = "json")
        {
            BaseUrl = baseUrl;
            ModuleName = moduleName;
            ServiceName = serviceName;
            DataFormat = dataFormat;
            RequestParams = requestParams;
        }
    }
}
