// Stand-in for the Unity engine's Behaviour and MonoBehaviour: enabled state, coroutines, Invoke timers; the frame loop is in EngineHost.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
					return;
				m_enabled = value;
				if (this is MonoBehaviour)
					EngineHost.EnabledChanged((MonoBehaviour)this);
			}
		}

		public bool isActiveAndEnabled { get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken;
		internal bool m_started;
		internal bool m_enableCalled;
		internal bool m_pending;
		internal int m_fillLevel;
		internal ScriptType m_scriptType;

		public bool useGUILayout { get; set; } = true;

		internal ScriptType scriptType { get { return m_scriptType ?? (m_scriptType = ScriptType.Of(GetType())); } }

		internal override void OnCloned()
		{
			base.OnCloned();
			m_awoken = m_started = m_enableCalled = m_pending = false;
		}

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = scriptType.Find(methodName, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new object[] { value }, null);
			return Coroutine.Start(this, routine, methodName);
		}

		public void StopCoroutine(IEnumerator routine) { Coroutine.Stop(this, c => c.m_routine == routine); }
		public void StopCoroutine(Coroutine routine) { Coroutine.Stop(this, c => c == routine); }
		public void StopCoroutine(string methodName) { Coroutine.Stop(this, c => c.m_methodName == methodName); }
		public void StopAllCoroutines() { Coroutine.Stop(this, c => true); }

		public void Invoke(string methodName, float time) { Invocation.Add(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Invocation.Add(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Invocation.Cancel(this, null); }
		public void CancelInvoke(string methodName) { Invocation.Cancel(this, methodName); }
		public bool IsInvoking() { return Invocation.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return Invocation.IsInvoking(this, methodName); }
	}
}
