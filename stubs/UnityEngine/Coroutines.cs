// Stand-in for the Unity engine's coroutines and yield instructions, AsyncOperation, WWW (real HTTP GET) and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public class YieldInstruction {}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {}

	public sealed class WaitForFixedUpdate : YieldInstruction {}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { NextFrame, Seconds, EndOfFrame, Fixed, Until, Other }

		internal static readonly List<Coroutine> s_all = new List<Coroutine>();

		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal string m_methodName;
		internal bool m_done;
		internal Wait m_wait;
		internal int m_frame;
		internal float m_until;
		internal Func<bool> m_ready;
		internal Coroutine m_waiter;

		Coroutine() {}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
				return null;
			if (owner.m_gameObject == null || !owner.m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_owner = owner, m_routine = routine, m_methodName = methodName };
			s_all.Add(c);
			c.Advance();
			return c;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_all)
				if (c.m_owner == (object)owner && !c.m_done && match(c))
					c.m_done = true;
		}

		void Advance()
		{
			object current;
			try
			{
				if (!m_routine.MoveNext())
				{
					Finish();
					return;
				}
				current = m_routine.Current;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				Finish();
				return;
			}
			if (m_done)
				return;
			m_frame = Time.frameCount;
			m_ready = null;
			if (current is WaitForSeconds)
			{
				m_wait = Wait.Seconds;
				m_until = Time.time + ((WaitForSeconds)current).m_Seconds;
			}
			else if (current is WaitForEndOfFrame)
				m_wait = Wait.EndOfFrame;
			else if (current is WaitForFixedUpdate)
				m_wait = Wait.Fixed;
			else if (current is AsyncOperation)
			{
				AsyncOperation op = (AsyncOperation)current;
				m_wait = Wait.Until;
				m_ready = () => op.isDone;
			}
			else if (current is WWW)
			{
				WWW www = (WWW)current;
				m_wait = Wait.Until;
				m_ready = () => www.isDone;
			}
			else if (current is IEnumerator || current is Coroutine)
			{
				Coroutine sub = current as Coroutine ?? Start(m_owner, (IEnumerator)current, null);
				if (sub == null || sub.m_done)
					m_wait = Wait.NextFrame;
				else
				{
					m_wait = Wait.Other;
					sub.m_waiter = this;
				}
			}
			else
				m_wait = Wait.NextFrame;
		}

		void Finish()
		{
			m_done = true;
			Coroutine waiter = m_waiter;
			if (waiter != null && !waiter.m_done && waiter.m_wait == Wait.Other && Object.Alive(waiter.m_owner))
				waiter.Advance();
		}

		// Resumes every coroutine waiting for this phase of the frame.
		internal static void Resume(Wait phase)
		{
			int n = s_all.Count;
			for (int i = 0; i < n; i++)
			{
				Coroutine c = s_all[i];
				if (c.m_done)
					continue;
				if (!Object.Alive(c.m_owner))
				{
					c.m_done = true;
					continue;
				}
				bool go;
				switch (c.m_wait)
				{
					case Wait.NextFrame: go = phase == Wait.NextFrame && c.m_frame < Time.frameCount; break;
					case Wait.Seconds: go = phase == Wait.NextFrame && c.m_frame < Time.frameCount && Time.time >= c.m_until; break;
					case Wait.Until: go = phase == Wait.NextFrame && c.m_frame < Time.frameCount && c.m_ready(); break;
					case Wait.EndOfFrame: go = phase == Wait.EndOfFrame; break;
					case Wait.Fixed: go = phase == Wait.Fixed; break;
					default: go = false; break;
				}
				if (go)
					c.Advance();
			}
		}
	}

	// Invoke and InvokeRepeating timers (on Time.time); run each frame after the coroutines.
	internal sealed class Invocation
	{
		internal static readonly List<Invocation> s_all = new List<Invocation>();

		MonoBehaviour m_owner;
		string m_method;
		float m_next;
		float m_rate;
		bool m_done;

		internal static void Add(MonoBehaviour owner, string method, float time, float rate)
		{
			s_all.Add(new Invocation { m_owner = owner, m_method = method, m_next = Time.time + time, m_rate = rate });
		}

		internal static void Cancel(MonoBehaviour owner, string method)
		{
			foreach (Invocation i in s_all)
				if (i.m_owner == (object)owner && (method == null || i.m_method == method))
					i.m_done = true;
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return s_all.Exists(i => !i.m_done && i.m_owner == (object)owner && (method == null || i.m_method == method));
		}

		internal static void Run()
		{
			int n = s_all.Count;
			for (int k = 0; k < n; k++)
			{
				Invocation i = s_all[k];
				if (i.m_done || Time.time < i.m_next)
					continue;
				if (!Object.Alive(i.m_owner))
				{
					i.m_done = true;
					continue;
				}
				if (i.m_rate > 0f)
					i.m_next += i.m_rate;
				else
					i.m_done = true;
				MethodInfo m = i.m_owner.scriptType.Find(i.m_method, null);
				if (m == null)
					Debug.LogError("Trying to Invoke method: " + i.m_owner.GetType().Name + "." + i.m_method + " couldn't be called.");
				else
					EngineHost.Call(i.m_owner, m, null);
			}
		}

		internal static void Compact()
		{
			s_all.RemoveAll(i => i.m_done);
			Coroutine.s_all.RemoveAll(c => c.m_done);
		}
	}

	// A web request (GET) run in the background; isDone turns true when the answer or the error is in.
	public class WWW : IDisposable
	{
		/// <summary>
		/// Each request ends after 30 seconds with the client's timeout message in error; Unity's
		/// WWW sets no timeout of its own.
		/// </summary>
		static readonly System.Net.Http.HttpClient s_http = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly System.Threading.Tasks.Task m_task;
		byte[] m_bytes = new byte[0];
		string m_error;

		public WWW(string url)
		{
			this.url = url;
			m_task = Fetch(url);
		}

		async System.Threading.Tasks.Task Fetch(string url)
		{
			try
			{
				using (HttpResponseMessage resp = await s_http.GetAsync(url).ConfigureAwait(false))
				{
					m_bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!resp.IsSuccessStatusCode)
						m_error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_error = e.Message;
			}
		}

		public string url { get; private set; }
		public bool isDone { get { return m_task.IsCompleted; } }
		/// <summary>
		/// Progress jumps from 0 to 1 when the request ends, where Unity's WWW reports the
		/// download's progress in between.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? m_error : null; } }
		public byte[] bytes { get { return isDone ? m_bytes : new byte[0]; } }
		public string text { get { return isDone ? Encoding.UTF8.GetString(m_bytes) : ""; } }
		/// <summary>
		/// Dispose does nothing here, so a running request goes on to its end; Unity's WWW aborts
		/// an unfinished download and frees it.
		/// </summary>
		public void Dispose() {}
	}
}
