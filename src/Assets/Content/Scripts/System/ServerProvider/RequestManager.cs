using System;
using System.Collections;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Assets.Content.Scripts.System.ServerProvider
{
    /// <summary>
    /// POSTs request JSON to the game server named by the ServerAddress setting in Resources and
    /// calls back on the main thread: a request is posted on the next frame, which waits for its answer. A server that cannot be reached raises
    /// EventsHolder.SetOffline; an answer with an error id raises EventsHolder.ServerError.
    /// </summary>
    public class RequestManager : MonoBehaviour
    {
        private const string SERVER_ADDRESS_SETTING = "ServerAddress";
        private const int TIMEOUT_SECONDS = 10;

        private static readonly HttpClient _httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(TIMEOUT_SECONDS) };

        static RequestManager()
        {
            // One connection per request, so none is kept to a server that has since stopped.
            _httpClient.DefaultRequestHeaders.ConnectionClose = true;
        }

        private string _serverAddress;

        public void Initialize()
        {
            DontDestroyOnLoad(gameObject);
            _serverAddress = Resources.Load<TextAsset>(SERVER_ADDRESS_SETTING).text.Trim();
            Debug.Log(string.Format("[{0}][Initialize]Server: {1}", GetType().Name, _serverAddress));
        }

        public void SendRequest<T>(Action<T> callBack, string json)
        {
            StartCoroutine(Send(callBack, json));
        }

        /// <summary>
        /// Posts on the next frame and waits for the answer there.
        /// </summary>
        private IEnumerator Send<T>(Action<T> callBack, string json)
        {
            yield return null;
            string answer = null;
            try
            {
                var response = _httpClient.PostAsync(_serverAddress, new StringContent(json, Encoding.UTF8, "application/json")).GetAwaiter().GetResult();
                response.EnsureSuccessStatusCode();
                answer = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
            catch (Exception exception)
            {
                Debug.LogWarning(string.Format("[{0}][SendRequest]{1}: {2}", GetType().Name, json, exception.Message));
            }
            if (answer == null)
            {
                Singleton<EventsHolder>.Instance.SetOffline();
                yield break;
            }
            var errorId = JObject.Parse(answer).Value<int?>("error") ?? 0;
            if (errorId != 0)
            {
                Debug.LogWarning(string.Format("[{0}][SendRequest]{1}: error {2}", GetType().Name, json, errorId));
                Singleton<EventsHolder>.Instance.ServerError(errorId);
                yield break;
            }
            callBack(JsonConvert.DeserializeObject<T>(answer));
        }
    }
}
