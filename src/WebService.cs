using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// HTTP requests as coroutines: a POST when postData is given (with the headers), else a GET.
/// The handlers get the response text or the error; either may be null.
/// </summary>
public static class WebService {
    public delegate void WebResponseHandler(string response);
    public delegate void WebErrorHandler(string error);

    public static Coroutine request(string url, byte[] postData, Hashtable headers, WebResponseHandler onResponse, WebErrorHandler onError) {
        return Scheduler.startCoroutine(run(url, postData, headers, onResponse, onError));
    }

    static IEnumerator run(string url, byte[] postData, Hashtable headers, WebResponseHandler onResponse, WebErrorHandler onError) {
        WWW www = postData == null ? new WWW(url) : new WWW(url, postData, headers ?? new Hashtable());
        yield return www;
        if (!String.IsNullOrEmpty(www.error)) {
            if (onError != null) {
                onError(www.error);
            }
        } else if (onResponse != null) {
            onResponse(www.text);
        }
    }
}
