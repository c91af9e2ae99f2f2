using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using VeldaVik.Common.Api.Enums;
using VeldaVik.Common.Api.Models;
using VeldaVik.Common.Enums;
using VeldaVik.Common.Extensions;
using VeldaVik.Common.Services.Interfaces;
using VeldaVik.Common.Utils;
using CommonServiceLocator;
using Newtonsoft.Json;
namespace VeldaVik.Common.Api
{
    /// <summary>
    /// Сервис для работы с API.
    /// </summary>
    public class ApiService : IApiService
    {
        #region Fields

        /// <summary>
        /// Базовый адрес API по умолчанию.
        /// </summary>
        private const string DefaultBaseUrl = "http://radio.example";

        /// <summary>
        /// Настройка, задающая базовый адрес API.
        /// </summary>
        private const string BaseUrlSetting = "VELDAVIK_API_URL";

        /// <summary>
        /// Модуль, содержащий методы для работы с каналами.
        /// </summary>
        private const string ChannelModule = "channel";

        /// <summary>
        /// Сервис для работы с кэшированием.
        /// </summary>
        private readonly ICacheService _cacheService;

        /// <summary>
        /// Сервис для работы с логированием.
        /// </summary>
        private readonly ILogService _logService;

        #endregion

        #region Properties

        /// <summary>
        /// Базовый адрес API: из настройки, иначе адрес по умолчанию.
        /// </summary>
        private string BaseUrl { get; } = Environment.GetEnvironmentVariable(BaseUrlSetting) ?? DefaultBaseUrl;

        #endregion

        #region Constructors

        /// <summary>
        /// Конструктор, принимающий в качестве параметра локатор сервисов.
        /// </summary>
        /// <param name="locator">Локатор сервисов.</param>
        public ApiService(IServiceLocator locator)
            : this(locator.GetInstance<ICacheService>(), locator.GetInstance<ILogService>())
        {
        }

        /// <summary>
        /// Конструктор, принимающий в качестве параметров сервисы кэширования и логирования.
        /// </summary>
        /// <param name="cacheService">Сервис кэширования.</param>
        /// <param name="logService">Сервис логирования.</param>
        public ApiService(ICacheService cacheService, ILogService logService)
        {
            // Both services are kept as passed. Logging is used while parsing and executing
            // requests, and caching by every request marked cached.
            _cacheService = cacheService;
            _logService = logService;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Возвращает все основные преднастроенные группы каналов.
        /// </summary>
        public async Task<ApiResponse<Group[]>> GetGroups()
        {
            // Cached under the request hash, so later calls return the stored groups without a
            // network request.
            var request = new ApiRequest(BaseUrl, ChannelModule, "ListGroups");

            return await GetResponse<Group[]>(request, cached: true);
        }

        /// <summary>
        /// Возвращает все основные предметные группы каналов.
        /// </summary>
        public async Task<ApiResponse<Subject[]>> GetSubjects()
        {
            var request = new ApiRequest(BaseUrl, ChannelModule, "ListSubjects");

            return await GetResponse<Subject[]>(request, cached: true);
        }

        /// <summary>
        /// Возвращает все группы персональных каналов.
        /// </summary>
        public async Task<ApiResponse<PersonalGroup[]>> GetPersonalGroups()
        {
            var request = new ApiRequest(BaseUrl, ChannelModule, "GetPersonalStyles");

            return await GetResponse<PersonalGroup[]>(request, cached: true);
        }

        /// <summary>
        /// Возвращает каналы, включённые в группу.
        /// </summary>
        /// <param name="group">Группа каналов.</param>
        public async Task<ApiResponse<Channel[]>> GetChannelsForGroup(IChannelGroup group)
        {
            // No page argument here: the array holds only the type title and the group id.
            var request = new ApiRequest(BaseUrl, ChannelModule, "ListChannels",
                new[] { group.Type.GetTitle(), group.Id });

            return await GetResponse<Channel[]>(request, cached: true);
        }

        /// <summary>
        /// Возвращает каналы, включённые в группу.
        /// </summary>
        /// <param name="subject">Группа каналов.</param>
        public async Task<ApiResponse<Channel[]>> GetChannelsForSubject(IChannelGroup subject)
        {
            // Only page "0" is ever requested, so channels past the first page are not reachable
            // through this method.
            string page = "0";
            
            var request = new ApiRequest(BaseUrl, ChannelModule, "ListChannels",
                new[] { subject.Type.GetTitle(), page, subject.Id });

            return await GetResponse<Channel[]>(request, cached: true);
        }

        /// <summary>
        /// Возвращает каналы, включённые в группу.
        /// </summary>
        /// <param name="group">Группа каналов.</param>
        public async Task<ApiResponse<PersonalChannel[]>> GetChannelsForPersonalGroup(IChannelGroup group)
        {
            // As with subjects, only the first page is requested.
            string page = "0";
            
            var request = new ApiRequest(BaseUrl, ChannelModule, "ListChannels",
                new[] { group.Type.GetTitle(), page, group.Id });
            
            return await GetResponse<PersonalChannel[]>(request, cached: true);
        }

        /// <summary>
        /// Возвращает информацию о канале.
        /// </summary>
        /// <param name="channel">Канал.</param>
        public async Task<ApiResponse<Channel>> GetChannel(IChannel channel)
        {
            // Not cached, so every call reaches the network and gets current channel details.
            var request = new ApiRequest(BaseUrl, ChannelModule, "AboutChannel",
                new[] { channel.Id, channel.Type.GetTitle() });

            return await GetResponse<Channel>(request);
        }

        /// <summary>
        /// Возвращает информацию о канале.
        /// </summary>
        /// <param name="id">Идентификатор канала.</param>
        /// <param name="type">Тип канала.</param>
        public async Task<ApiResponse<Channel>> GetChannel(string id, ChannelType type)
        {
            var request = new ApiRequest(BaseUrl, ChannelModule, "AboutChannel",
                new[] { id, type.GetTitle() });

            return await GetResponse<Channel>(request);
        }

        /// <summary>
        /// Возвращает информацию о сервере воспроизведения канала.
        /// </summary>
        /// <param name="channel">Канал.</param>
        /// <param name="region">Регион, к которому необходимо произвести привязку.</param>
        public async Task<Server> GetServer(IChannel channel, string region = null)
        {
            // Format and quality come from the channel type's defaults, so all channels of one
            // type ask for the same stream variant.
            string format = channel.Type.GetDefaultChannelFormat();
            string quality = channel.Type.GetDefaultChannelAudioQuality();
            
            // region may be null; it still takes its slot in the argument array.
            var request = new ApiRequest(BaseUrl, ChannelModule, "getServers", 
                new[] { channel.Id, channel.Type.GetTitle(), format, quality, region }, "notflv");

            // The server list is cached, so repeated calls choose from the same stored list
            // instead of fetching a new one.
            var servers = await GetResponse<Server[]>(request, cached: true);
            
            // A random server is picked, so two calls can return different servers. The result is
            // null when the request or parsing failed, because Result is then null.
            return servers.Result?.GetRandomElement();
        }

        /// <summary>
        /// Возвращает информацию о сервере воспроизведения канала.
        /// </summary>
        public async Task<Server> GetServer(string channelId, ChannelType type, string region = null)
        {
            string format = type.GetDefaultChannelFormat();
            string quality = type.GetDefaultChannelAudioQuality();

            var request = new ApiRequest(BaseUrl, ChannelModule, "getServers", 
                new[] { channelId, type.GetTitle(), format, quality, region }, "notflv");

            var servers = await GetResponse<Server[]>(request, cached: true);

            // Same as the IChannel overload, for callers that hold only an id and a type.
            return servers.Result?.GetRandomElement();
        }

        /// <summary>
        /// Возвращает информацию о композиции, воспроизводимой на канале в данный момент.
        /// </summary>
        /// <param name="channel">Канал</param>
        public async Task<ApiResponse<Track>> GetTrack(IChannel channel)
        {
            // Not cached, because the track on air changes and a stored one would go stale.
            var request = new ApiRequest(BaseUrl, ChannelModule, "getTrackOnAir", 
                new[] { channel.Id, channel.Type.GetTitle() });

            return await GetResponse<Track>(request);
        }

        /// <summary>
        /// Осуществляет поиск по каналам.
        /// </summary>
        /// <param name="searchQuery">Поисковой запрос.</param>
        /// <param name="count">Количество результатов на каждый тип группы.</param>
        /// <param name="channelType">Тип канала.</param>
        public async Task<ApiResponse<SearchResults>> SearchChannels(
            string searchQuery, string count, ChannelType channelType = ChannelType.All)
        {
            // The query is free text placed in the request URL, so it is encoded. Count and the
            // type title are passed as they are.
            string query = WebUtility.UrlEncode(searchQuery);
            
            var request = new ApiRequest(BaseUrl, ChannelModule, "SearchChannels",
                new[] { channelType.GetTitle(), count, query });

            return await GetResponse<SearchResults>(request);
        }

        /// <summary>
        /// Возвращает историю показа трансляции по каналу.
        /// </summary>
        /// <param name="channel">Канал.</param>
        /// <param name="count">Количество треков.</param>
        public async Task<ApiResponse<Broadcast[]>> GetBroadcastHistory(IChannel channel, string count = null)
        {
            // count may be null; it still occupies its slot in the arguments.
            var request = new ApiRequest(BaseUrl, ChannelModule, "getHistoryBroadcast", 
                new[] { channel.Id, channel.Type.GetTitle(), count });

            return await GetResponse<Broadcast[]>(request);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Обрабатывает ответ сервера.
        /// </summary>
        /// <param name="responseString">Результат запроса к API.</param>
        private ApiResponse<T> ParseResponse<T>(string responseString) where T : class
        {
            try
            {
                var result = JsonConvert.DeserializeObject<Response<T>>(responseString);

                _logService.Log(this, "Response status: {0}, Error code: {1}",
                    result.Status, result.ErrorCode);

                // Status 0 counts as an API-level failure: the payload is dropped and ApiError is
                // returned.
                if (result.Status == 0)
                    return new ApiResponse<T>(ApiResponseStatus.ApiError, null);

                return new ApiResponse<T>(ApiResponseStatus.Success, result.Result);
            }
            catch (Exception e)
            {
                // Any failure ends here as ParseError rather than reaching the caller. This
                // includes a body of "null", which deserializes to null and then fails on
                // result.Status.
                _logService.Log(this, "Parsing error: {0}", e.Message);

                return new ApiResponse<T>(ApiResponseStatus.ParseError, null);
            }
        }

        /// <summary>
        /// Выполняет запрос к API и возвращает результат.
        /// </summary>
        /// <param name="request">Запрос к API.</param>
        /// <param name="cached">
        /// Идентифицирует, будет ли результат запроса сохранён в кэше.
        /// </param>
        private async Task<ApiResponse<T>> GetResponse<T>(ApiRequest request, 
            bool cached = false) where T : class
        {
            if (cached)
            {
                var cachedResult = await _cacheService.GetObject<T>(request.Hash);

                // A null from the cache counts as a miss and falls through to the network.
                if (cachedResult != null)
                    return new ApiResponse<T>(ApiResponseStatus.Success, cachedResult);
            }

            string responseString = await ExecuteRequest<T>(request);

            // ExecuteRequest returns null on any HTTP or network failure. That, like an empty
            // body, becomes NetworkError.
            if (string.IsNullOrEmpty(responseString))
                return new ApiResponse<T>(ApiResponseStatus.NetworkError, null);
            
            var parseTask = Task.Factory.StartNew(() =>
            {
                var response = ParseResponse<T>(responseString);

                // The parsed payload is stored, not the raw string, so a later hit yields T
                // directly. PutObject is not awaited, so the response is returned without waiting
                // for the write.
                if (cached)
                    _cacheService.PutObject(request.Hash, response.Result);

                return response;
            });

            return await parseTask;
        }

        /// <summary>
        /// Выполняет запрос и возвращает результат выполнения в виде строки.
        /// </summary>
        /// <param name="request">Запрос к API.</param>
        private async Task<string> ExecuteRequest<T>(ApiRequest request) 
        {
            // A new client and handler for each request, disposed when it ends, so no connection
            // state is shared between calls.
            using (var httpClient = new HttpClient(new HttpClientHandler()))
            {
                try
                {
                    _logService.Log(this, "Executing request: {0}", request.RequestUrl);

                    // GetStringAsync throws on a non-success status code, so such responses also
                    // come back as null.
                    return await httpClient.GetStringAsync(request.RequestUrl);
                }
                catch (Exception e)
                {
                    _logService.Log(this, "Error while executing request: {0}", e.Message);

                    return null;
                }
            }
        }
        #endregion
    } 
}
