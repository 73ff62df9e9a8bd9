/*
 * Floats a name label over a player or a transform. SetName fills the text mesh and, for a
 * battle-point value other than -1, draws a rank icon beside it, while Update moves and turns the
 * label every frame.
 */
using UnityEngine;
using BrariVex;

public class NameTextScript : MonoBehaviour
{
	private const float cntDistance = 200.0f;
	private Vector3 cntV3PlayerPosOffset = new Vector3(0, 2.2f, 0);
	
	public Player TargetPlayer = null;
	public Transform TargetTransform =null;
	
	public MeshSprite sprite=null;
	public TUITextureManager textureManager = null;
		
	public void SetName( string name, Color color, int bp)	
	{
		TextMesh _tm = GetComponent<TextMesh>();;
		_tm.text = name;
		_tm.color = color;
		if(null != textureManager && bp != -1) {
			string iconName = BattlePoint.GetCurrentLevelByBP(bp).icon;
			TUITextureInfo info = textureManager.GetTextureInfo(iconName, true);
			
			sprite.mat = info.material;
			sprite.uv = MeshSprite.TextureRect2UV(new Vector2(info.material.mainTexture.width, info.material.mainTexture.height), info.rect);
			sprite.Draw();
			
			MeshRenderer mr = _tm.GetComponent<MeshRenderer>();
			Vector3 p = sprite.transform.localPosition;
			// Puts the icon 3 units left of the text's left edge, so text with a half-width of 10
			// gives x = -13.
			p.x = -mr.bounds.extents.x - 3;
			sprite.transform.localPosition =p;
		}
	}
	
	void Update()
	{
		if(TargetPlayer != null)
		{
			// The label sits a fixed 200 units from the camera, on the line toward a point 2.2
			// above the target, so it stays over the head at a constant on-screen size. Only the
			// camera's yaw is copied, which keeps the label upright; TargetPlayer wins over
			// TargetTransform.
			Ray _ray = new Ray(Camera.main.transform.position,( TargetPlayer.GetTransform().transform.position+cntV3PlayerPosOffset - Camera.main.transform.position).normalized);
			transform.position = _ray.GetPoint(cntDistance);
			
			transform.rotation = Quaternion.Euler( 0, Camera.main.transform.eulerAngles.y, 0);
		}
		else if(TargetTransform != null)			
		{
			Ray _ray = new Ray(Camera.main.transform.position,( TargetTransform.position+cntV3PlayerPosOffset - Camera.main.transform.position).normalized);
			transform.position = _ray.GetPoint(cntDistance);
			
			transform.rotation = Quaternion.Euler( 0, Camera.main.transform.eulerAngles.y, 0);
		}
	}
}
