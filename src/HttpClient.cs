using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using LitJson;
using UnityEngine;
using BrariVex;

/// <summary>
/// The game's HTTP client. Servers are registered by name with a URL, a time-out and a key. A
/// request is the JSON {"action", "data"} encrypted with the server's key (Utils.EncryptData) and
/// POSTed on a background task; the answer is JSON encrypted with the same key. HandleResponse,
/// called each frame on the main thread, calls back
/// callback(taskId, result, server, action, response, param) on the component named
/// componentName of the object named objectName, with result a NetErrorCode.
/// </summary>
public class HttpClient
{
	private class Server
	{
		public string Url;
		public float Timeout;
		public string Key;
	}

	private class Request
	{
		public int TaskId;
		public string ServerName;
		public string Action;
		public string ObjectName;
		public string ComponentName;
		public string Callback;
		public string Param;
		public NetErrorCode Result;
		public string Response;
	}

	private static HttpClient sInstance = null;
	private static readonly System.Net.Http.HttpClient sHttp = new System.Net.Http.HttpClient() { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

	private Dictionary<string, Server> m_servers = new Dictionary<string, Server>();
	private ConcurrentQueue<Request> m_done = new ConcurrentQueue<Request>();
	private int m_nextTaskId = 0;

	public static HttpClient Instance()
	{
		if (sInstance == null)
		{
			sInstance = new HttpClient();
		}
		return sInstance;
	}

	/// <summary>Registers the server, or replaces the one of that name.</summary>
	public void AddServer(string name, string url, float timeout, string key)
	{
		Server server = new Server();
		server.Url = url;
		server.Timeout = timeout;
		server.Key = key;
		m_servers[name] = server;
	}

	/// <summary>
	/// Sends the request to the server registered under serverName and returns its task id. An
	/// unknown server answers Exception at the next HandleResponse.
	/// </summary>
	public int SendRequest(string serverName, string action, string json, string objectName, string componentName,
		string callback, string param, bool keepAlive = true)
	{
		Request request = new Request();
		request.TaskId = ++m_nextTaskId;
		request.ServerName = serverName;
		request.Action = action;
		request.ObjectName = objectName;
		request.ComponentName = componentName;
		request.Callback = callback;
		request.Param = param;

		Server server;
		if (!m_servers.TryGetValue(serverName, out server))
		{
			Debug.LogError("HttpClient: no server " + serverName);
			request.Result = NetErrorCode.Exception;
			m_done.Enqueue(request);
			return request.TaskId;
		}

		Hashtable envelope = new Hashtable();
		envelope["action"] = action;
		envelope["data"] = json;
		string body = Utils.EncryptData(JsonMapper.ToJson(envelope), server.Key);
		System.Threading.Tasks.Task.Run(() => Post(request, server, body, keepAlive));
		return request.TaskId;
	}

	/// <summary>Calls back every request that has finished since the last call.</summary>
	public void HandleResponse()
	{
		Request request;
		while (m_done.TryDequeue(out request))
		{
			GameObject obj = GameObject.Find(request.ObjectName);
			Component target = obj != null ? obj.GetComponent(request.ComponentName) : null;
			MethodInfo method = target != null ? target.GetType().GetMethod(request.Callback,
				BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
			if (method == null)
			{
				Debug.LogWarning("HttpClient: no receiver " + request.ObjectName + "/" + request.ComponentName + "." + request.Callback);
				continue;
			}
			method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, new object[] {
				request.TaskId, (int)request.Result, request.ServerName, request.Action, request.Response, request.Param }, null);
		}
	}

	private async System.Threading.Tasks.Task Post(Request request, Server server, string body, bool keepAlive)
	{
		using (CancellationTokenSource timeout = new CancellationTokenSource(TimeSpan.FromSeconds(server.Timeout)))
		{
			try
			{
				System.Net.Http.HttpRequestMessage message = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, server.Url);
				message.Content = new System.Net.Http.StringContent(body);
				message.Headers.ConnectionClose = !keepAlive;
				using (System.Net.Http.HttpResponseMessage answer = await sHttp.SendAsync(message, timeout.Token))
				{
					string text = await answer.Content.ReadAsStringAsync(timeout.Token);
					if (answer.IsSuccessStatusCode)
					{
						request.Response = Utils.DecryptData(text, server.Key);
						request.Result = NetErrorCode.None;
					}
					else
					{
						request.Result = NetErrorCode.Exception;
					}
				}
			}
			catch (OperationCanceledException)
			{
				request.Result = NetErrorCode.Timeout;
			}
			catch (System.Net.Http.HttpRequestException)
			{
				request.Result = NetErrorCode.Interruption;
			}
			catch (Exception)
			{
				request.Result = NetErrorCode.Exception;
			}
		}
		m_done.Enqueue(request);
	}
}
