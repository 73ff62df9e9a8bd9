// Stand-in for the in-house TUI toolkit's TUIControl/TUIControlImpl: touch input, the event chain up the parents, and handlers called by name.
// Host entry point: TUIControl.SimulateClick(gameObject) presses and releases a finger at the control's centre, as a touch would.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class TUIControl : MonoBehaviour
{
	public bool invokeOnEvent;
	[NonSerialized] public GameObject invokeObject;	// set by a scene's wiring only: never a blank
	public string componentName;
	public string invokeFunctionName;
	public object data;

	static int s_simFingerId = 100;

	// Presses and releases one finger at the centre of the first TUIControl on go; false if nothing took the touch.
	public static bool SimulateClick(GameObject go)
	{
		if (go == null || !go.activeInHierarchy)
			return false;
		TUIControl control = go.GetComponent<TUIControl>();
		if (control == null || !control.enabled)
			return false;
		Vector3 p = control.transform.position;
		TUIInput input = new TUIInput();
		input.fingerId = s_simFingerId++;
		input.position = new Vector2(p.x, p.y);
		input.inputType = TUIInputType.Down;
		bool handled = control.HandleInput(input);
		input.inputType = TUIInputType.Up;
		if (control.HandleInput(input))
			handled = true;
		return handled;
	}

	public virtual bool HandleInput(TUIInput input)
	{
		return false;
	}

	// The control itself first, then each parent control, until one handles the event.
	public void PostEvent(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		if (HandleEvent(control, eventType, wparam, lparam, data))
			return;
		for (Transform t = transform.parent; t != null; t = t.parent)
		{
			foreach (TUIControl parent in t.GetComponents<TUIControl>())
			{
				if (parent.HandleEvent(control, eventType, wparam, lparam, data))
					return;
			}
		}
	}

	public virtual bool HandleEvent(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		if (!invokeOnEvent)
			return false;
		InvokeHandler(control, eventType, wparam, lparam, data);
		return true;
	}

	public void AddInvokeEvent(GameObject go, string name, string functionName, object data)
	{
		invokeOnEvent = true;
		invokeObject = go;
		componentName = name;
		invokeFunctionName = functionName;
		this.data = data;
	}

	void InvokeHandler(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		GameObject target = invokeObject != null ? invokeObject : gameObject;
		foreach (MonoBehaviour component in target.GetComponents<MonoBehaviour>())
		{
			if (component == null || component.GetType().Name != componentName)
				continue;
			for (Type type = component.GetType(); type != null; type = type.BaseType)
			{
				MethodInfo method = type.GetMethod(invokeFunctionName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
					null, new Type[] { typeof(TUIControl), typeof(int), typeof(float), typeof(float), typeof(object) }, null);
				if (method == null)
					continue;
				try
				{
					method.Invoke(component, new object[] { control, eventType, wparam, lparam, data });
				}
				catch (TargetInvocationException e)
				{
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
				return;
			}
		}
		Debug.LogWarning("TUIControl " + name + ": no handler " + componentName + "." + invokeFunctionName + " on " + target.name);
	}
}

public class TUIControlImpl : TUIControl
{
	public Vector2 size;

	// Touch positions and transform positions share one space; the control is size wide, centred on its position.
	public virtual bool PtInControl(Vector2 point)
	{
		Vector3 p = transform.position;
		return Mathf.Abs(point.x - p.x) <= size.x / 2 && Mathf.Abs(point.y - p.y) <= size.y / 2;
	}
}
