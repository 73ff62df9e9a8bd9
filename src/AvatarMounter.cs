using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dresses a body (player or preview model) in an avatar's skins.
/// </summary>
public static class AvatarMounter
{
	const string MeshPrefix = "AvatarMesh:";

	/// <summary>
	/// Copies every skinned mesh of the avatar model onto the body as a child named after the
	/// avatar and the mesh; meshes of an earlier avatar are removed first. The model itself is left
	/// alone, so the caller can destroy it.
	/// </summary>
	public static void MountMultiSkinnedMesh(GameObject body, GameObject avatarModel, string avatarName)
	{
		List<Transform> old = new List<Transform>();
		foreach (Transform child in body.transform)
		{
			if (child.name.StartsWith(MeshPrefix))
			{
				old.Add(child);
			}
		}
		foreach (Transform child in old)
		{
			child.parent = null;
			Object.Destroy(child.gameObject);
		}

		foreach (SkinnedMeshRenderer skin in avatarModel.GetComponentsInChildren<SkinnedMeshRenderer>(true))
		{
			GameObject mesh = new GameObject(MeshPrefix + avatarName + "/" + skin.name);
			mesh.layer = body.layer;
			mesh.transform.parent = body.transform;
			mesh.transform.localPosition = Vector3.zero;
			mesh.transform.localRotation = Quaternion.identity;
			SkinnedMeshRenderer copy = mesh.AddComponent<SkinnedMeshRenderer>();
			copy.sharedMaterials = skin.sharedMaterials;
			copy.localBounds = skin.localBounds;
		}
	}
}
