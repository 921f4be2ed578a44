/*
 * Sends form-encoded POST requests to the configured server and gives their results back through a
 * queue that Update drains. Request turns the fields into invariant-culture strings and starts
 * Send. Send never calls back directly: it only enqueues an action that runs the callback or logs
 * the error. One shared HttpClient serves every request.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using UnityEngine;

/// <summary>
/// Posts form requests to ServerUrl. Answers and errors are handed back on the main thread in
/// Update.
/// </summary>
public class HttpRequestMaster : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one used.
    /// </summary>
    public static HttpRequestMaster Instance;

    public string ServerUrl;

    private static readonly HttpClient Client = new HttpClient();
    /// <summary>
    /// A ConcurrentQueue lets the await continuations in Send enqueue from any thread while Update
    /// dequeues.
    /// </summary>
    private static readonly ConcurrentQueue<Action> Answers = new ConcurrentQueue<Action>();

    public void Awake()
    {
        Instance = this;
    }

    public void Update()
    {
        Action answer;
        // Every action queued so far runs in this frame, in the order it was queued.
        while (Answers.TryDequeue(out answer))
            answer();
    }

    /// <summary>
    /// The name only marks the request in the log. The callback runs only for a JSON object answer.
    /// </summary>
    public static void Request(string name, Dictionary<string, object> fields, Action<Hashtable> callback)
    {
        object method;
        // The "m" field, if present, labels the log lines; if absent it stays null and prints as
        // nothing.
        fields.TryGetValue("m", out method);
        // With no instance or no URL the request is dropped and the callback never runs.
        if (Instance == null || string.IsNullOrEmpty(Instance.ServerUrl))
        {
            Debug.Log("Request " + name + " " + method + ": no server");
            return;
        }
        Debug.Log("Request " + name + " " + method);

        var form = new List<KeyValuePair<string, string>>();
        foreach (var field in fields)
            form.Add(new KeyValuePair<string, string>(field.Key, Convert.ToString(field.Value, CultureInfo.InvariantCulture)));
        Send(name + " " + method, Instance.ServerUrl, new FormUrlEncodedContent(form), callback);
    }

    /// <summary>
    /// All failures are caught inside, because an async void method has no task for a caller to
    /// observe an error on.
    /// </summary>
    private static async void Send(string name, string url, HttpContent content, Action<Hashtable> callback)
    {
        try
        {
            var response = await Client.PostAsync(url, content);
            var text = await response.Content.ReadAsStringAsync();
            // A non-success status, or a body that does not decode to a JSON object, leaves data
            // null and is logged with its status code and body.
            var data = response.IsSuccessStatusCode ? MiniJSON.jsonDecode(text) as Hashtable : null;
            if (data == null)
                Answers.Enqueue(() => Debug.LogError("Request " + name + " failed: " + (int)response.StatusCode + " " + text));
            else if (callback != null)
                Answers.Enqueue(() => callback(data));
        }
        catch (Exception e)
        {
            // Network and other exceptions are logged only, and the callback is not called.
            Answers.Enqueue(() => Debug.LogError("Request " + name + " failed: " + e.Message));
        }
    }
}
