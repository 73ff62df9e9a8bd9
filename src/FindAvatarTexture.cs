/*
 * Puts the avatar camera's render texture into the TUIMeshSprite on this object. Nothing happens
 * if the sprite, camera or target texture is missing.
 */
using UnityEngine;

public class FindAvatarTexture : MonoBehaviour {
    public Camera m_AvatarCamera;
	// Use this for initialization
	void Start () {
        TUIMeshSprite sprite = this.gameObject.GetComponent<TUIMeshSprite>();
        if (sprite != null && m_AvatarCamera != null && m_AvatarCamera.targetTexture != null)
        {
            RenderTexture avatarRender = m_AvatarCamera.targetTexture;
            // The rect covers the whole render texture.
            sprite.CustomizeRect = new Rect(0, 0, (float)avatarRender.width, (float)avatarRender.height);
            sprite.CustomizeTexture = avatarRender;
            sprite.ForceUpdate();
        }
	}
}
