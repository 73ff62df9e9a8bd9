using UnityEngine;

/// <summary>
/// The shop's model view: holds one model under m_modelRoot (this object when unset), seen by
/// the UI camera looking at that root.
/// </summary>
public class IconTexture : MonoBehaviour
{
	public Transform m_modelRoot;

	public GameObject CurrentObject { get; private set; }

	/// <summary>
	/// Puts model in the view. The model shown before is destroyed unless keepOld; with
	/// keepWorldTransform the model keeps its world position, else its local one under the root.
	/// </summary>
	public void Set(GameObject model, bool keepOld, bool keepWorldTransform)
	{
		if (CurrentObject != null && CurrentObject != model && !keepOld)
		{
			Destroy(CurrentObject);
		}
		CurrentObject = model;
		if (model != null)
		{
			Transform root = m_modelRoot != null ? m_modelRoot : transform;
			model.transform.SetParent(root, keepWorldTransform);
		}
	}
}
