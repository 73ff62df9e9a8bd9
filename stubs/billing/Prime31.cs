// Stand-in for the pieces of the billing plugin's shared libraries (Prime31, P31RestKit) that the game uses: Utils.logObject, and the namespaces some files import.
using System.Collections;
using UnityEngine;

namespace Prime31
{
	public static class Utils
	{
		/// <summary>Logs the object, or each item of a list.</summary>
		public static void logObject(object obj)
		{
			IEnumerable list = obj as IEnumerable;
			if (list == null || obj is string)
			{
				Debug.Log(obj);
				return;
			}
			int count = 0;
			foreach (object item in list)
			{
				Debug.Log(item);
				count++;
			}
			Debug.Log("(" + count + " items)");
		}
	}
}

// Files import these namespaces (using) and take nothing from them: each holds one internal type so that the namespace exists.
namespace P31RestKit
{
	internal static class NamespaceMarker { }
}

namespace P31RestKit.Network.JSON2
{
	internal static class NamespaceMarker { }
}
