/*
 * Sends HTTP GET and POST requests as coroutines on this component and passes the response handler
 * to a callback, or null on a network error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;

using TeltaNix.Manager;

namespace TeltaNix.Utils
{
	public class WebRequest : MonoBehaviour
	{
		public void HttpGet(string url, string data, Action<DownloadHandler> callback)
        {
            // data is appended unencoded as the query string: url "a/b" with data "x=1" becomes
            // "a/b?x=1", and empty data sends the url unchanged.
            string serverComm = url;
            if (!string.IsNullOrEmpty(data))
            {
                serverComm = serverComm + "?" + data;
            }
            // Coroutines stop if this object is disabled or destroyed, and then the callback never
            // runs.
            StartCoroutine(GetRequest(serverComm, callback));
        }

        public void HttpPost(string url, Dictionary<string, string> data, Action<DownloadHandler> callback)
        {
            StartCoroutine(PostRequest(url, data, callback));
        }

        IEnumerator GetRequest(string uri, Action<DownloadHandler> callback)
        {
            using (UnityWebRequest webRequest = UnityWebRequest.Get(uri))
            {
                yield return webRequest.SendWebRequest();

                // Only connection-level failures give null; an HTTP error status still reaches the
                // callback with its handler.
                if (webRequest.isNetworkError){
                    if (callback != null) {
                        callback(null);
                    }
                }
                else
                {
                    if (callback != null) {
                        // The handler is disposed with the request when the using block ends, so
                        // the callback must read it before returning.
                        callback(webRequest.downloadHandler);
                    }
                }
            }
        }

        IEnumerator PostRequest(string uri, Dictionary<string, string> data, Action<DownloadHandler> callback)
        {
            // data must not be null; each key-value pair becomes one form field.
            WWWForm dataform = new WWWForm();
            foreach(KeyValuePair<string, string> item in data){
                dataform.AddField(item.Key, item.Value);
            }
            using (UnityWebRequest webRequest = UnityWebRequest.Post(uri, dataform))
            {
                yield return webRequest.SendWebRequest();

                if (webRequest.isNetworkError){
                    if (callback != null) {
                        callback(null);
                    }
                }
                else
                {
                    if (callback != null) {
                        callback(webRequest.downloadHandler);
                    }
                }
            }
        }
	}
}
