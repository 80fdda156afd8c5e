/*
 * Collects analytics events in memory and sends them to the server as one JSON array per flush.
 * Enqueue appends to the pending list. Flush empties that list at once and gives the batch to a
 * coroutine that runs on the NetworkServiceDRALETO singleton. The coroutine posts the batch with
 * the app key in a header. When the request fails, it puts the batch back at the front of the
 * list. The pending list is the only state that Flush and the coroutine share.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GameCreator.Runtime.Common;
using Newtonsoft.Json;
using SydaNex.Networking;
using UnityEngine.Networking;

namespace SydaNex.Analytics
{
    public interface IDispatcher
    {
        void Enqueue(Event eventValue);
        void Flush();
        List<Event> PendingEvents();
    }

    /// <summary>
    /// Queues the events and posts them to the game's server when flushed; keeps them when the post fails.
    /// </summary>
    public class Dispatcher : IDispatcher
    {
        private const string API_KEY_HEADER = "X-API-Key";

        private readonly string _appKey;
        private readonly string _url;
        private readonly EnvironmentInfo _env;

        private readonly List<Event> _pendingEvents = new List<Event>();

        public Dispatcher(string appKey, string selfHostUrl, string endPoint, EnvironmentInfo env)
        {
            _appKey = appKey;
            // The base and the endpoint are joined by plain concatenation, so any slash between
            // them has to come from one of the two strings.
            _url = selfHostUrl + endPoint;
            _env = env;
        }

        public void Enqueue(Event eventValue)
        {
            _pendingEvents.Add(eventValue);
        }

        public List<Event> PendingEvents()
        {
            // Returns a copy, so callers cannot add to or remove from the real queue.
            return new List<Event>(_pendingEvents);
        }

        public void Flush()
        {
            if (_pendingEvents.Count == 0)
            {
                return;
            }

            // The batch is copied and the queue cleared before the request starts, so events
            // enqueued while the post is in flight go into the emptied list and are not sent
            // twice.
            List<Event> batch = _pendingEvents.ToList();
            _pendingEvents.Clear();

            Singleton<NetworkServiceDRALETO>.Instance.StartCoroutine(Post(batch));
        }

        private IEnumerator Post(List<Event> batch)
        {
            string json = JsonConvert.SerializeObject(batch);
            // The JSON body is logged only when environment info was given and marks a debug
            // (editor) build.
            if (_env != null && _env.isDebug)
            {
                Printer.Info($"[ANALYTICS] Posting {batch.Count} events to {_url}: {json}");
            }

            UploadHandlerRaw upload = new UploadHandlerRaw(Encoding.UTF8.GetBytes(json));
            using (UnityWebRequest webRequest = new UnityWebRequest(_url, "POST", new DownloadHandlerBuffer(), upload))
            {
                webRequest.SetRequestHeader("Content-Type", "application/json");
                webRequest.SetRequestHeader(API_KEY_HEADER, _appKey);

                yield return webRequest.SendWebRequest();

                if (webRequest.result != UnityWebRequest.Result.Success)
                {
                    Printer.Warning($"[ANALYTICS] Sending {batch.Count} events failed ({webRequest.error}), keeping them for the next flush");
                    // Inserting at index 0 puts the failed batch ahead of events queued since, so
                    // the next flush sends the events in their original order.
                    _pendingEvents.InsertRange(0, batch);
                }
                else
                {
                    Printer.Info($"[ANALYTICS] Sent {batch.Count} events");
                }
            }
        }
    }
}
