/*
 * Fetches two JSON documents over HTTP GET from addresses supplied by the game descriptor, one
 * with analytics settings and one with a list of feedback entries, and hands the parsed results to
 * listeners through events. Each public Refresh method starts a coroutine, which builds a request
 * through CreateWebRequest, waits for it, and then either logs the error or parses the body with
 * JsonUtility. The settings are also passed to AnalyticsDRALETO.Initialize before the settings
 * event fires. Results arrive asynchronously, so callers subscribe to the events rather than
 * reading a return value.
 */
using System;
using System.Collections;
using GameCreator.Runtime.Common;
using SydaNex.Analytics;
using SydaNex.Managers;
using UnityEngine;
using UnityEngine.Networking;

namespace SydaNex.Networking
{
    public class NetworkServiceDRALETO : Singleton<NetworkServiceDRALETO>
    {
        /// <summary>
        /// Raised only when the feedback request ended in neither a connection error nor a protocol
        /// error.
        /// </summary>
        public event Action<FeedbackElement[]> EventFeedbackElementsReceived;
        public event Action<SettingsElement> EventNewAnalSettingsReceived;

        protected override void OnCreate()
        {
            base.OnCreate();
        }

        /// <summary>
        /// Returns at once, because the request runs as a coroutine owned by this component and
        /// stops if the object is destroyed or deactivated.
        /// </summary>
        public void RefreshAnalyticsSettings()
        {
            StartCoroutine(GetAnalyticsSettings());
        }

        private IEnumerator GetAnalyticsSettings()
        {
            var url = GameManager.Instance.GameDescriptor.AnalyticsSettingsUrl();
            // The using block disposes the request after the body has been read, on both the error
            // path and the success path.
            using (UnityWebRequest webRequest = CreateWebRequest(url))
            {
                yield return webRequest.SendWebRequest();

                if (webRequest.result == UnityWebRequest.Result.ConnectionError ||
                    webRequest.result == UnityWebRequest.Result.ProtocolError)
                {
                    Debug.LogError("Error: " + webRequest.error + " from " + url);
                }
                else
                {
                    var jsonResponse = webRequest.downloadHandler.text;
                    Debug.Log("Received JSON: " + jsonResponse);

                    var settings = JsonUtility.FromJson<SettingsElement>(jsonResponse);
                    // AnalyticsDRALETO.Initialize runs before the event is raised, so handlers run
                    // after it has returned.
                    AnalyticsDRALETO.Initialize(settings);
                    EventNewAnalSettingsReceived?.Invoke(settings);
                }
            }
        }


        private static UnityWebRequest CreateWebRequest(string url)
        {
            var apiKey = GameManager.Instance.GameDescriptor.ApiKey;
            // No upload handler is attached, so the request sends no body, and the buffer download
            // handler keeps the response for downloadHandler.text.
            UnityWebRequest webRequest = new UnityWebRequest(url, "GET", new DownloadHandlerBuffer(), null);
            webRequest.SetRequestHeader("Content-Type", "application/json");
            webRequest.SetRequestHeader("X-API-Key", apiKey);
            return webRequest;
        }


        public void RefreshFeedback()
        {
            StartCoroutine(GetFeedbackData());
        }

        private IEnumerator GetFeedbackData()
        {
            var url = GameManager.Instance.GameDescriptor.FeedbackUrl();
            using (UnityWebRequest webRequest = CreateWebRequest(url))
            {
                yield return webRequest.SendWebRequest();

                if (webRequest.result == UnityWebRequest.Result.ConnectionError ||
                    webRequest.result == UnityWebRequest.Result.ProtocolError)
                {
                    Debug.LogError("Error: " + webRequest.error);
                }
                else
                {
                    var jsonResponse = webRequest.downloadHandler.text;
                    Debug.Log("Received JSON: " + jsonResponse);

                    // JsonUtility cannot parse a top-level JSON array, so the response is read as
                    // an object whose elements field holds the array.
                    FeedbackArrayWrapper wrapper = JsonUtility.FromJson<FeedbackArrayWrapper>(jsonResponse);
                    EventFeedbackElementsReceived?.Invoke(wrapper.elements);
                }
            }
        }

        [Serializable]
        public class FeedbackElement
        {
            public string type;
            public string name;
            public string description;
            public string language;
            public string url;
        }

        [Serializable]
        private class FeedbackArrayWrapper
        {
            public FeedbackElement[] elements;
        }

        /// <summary>
        /// Field names must match the JSON keys exactly, because JsonUtility maps values by field
        /// name.
        /// </summary>
        [Serializable]
        public class SettingsElement
        {
            public int flush_interval;
            public string include;
            public string exclude;
        }
    }
}
