/*
 * When skinOnStart is set, Start maps the mesh's UVs into one rectangle from rects, picked at
 * random. Awake copies the original UVs, so ResetSkin can restore them and each remap starts from
 * the unmodified set.
 */
using UnityEngine;

namespace Garralia.MazeGame.Game.Utils
{

	[RequireComponent(typeof(MeshFilter))]
	public class MZRandomModelSkinner : MonoBehaviour
	{
	
		public bool skinOnStart = true;
		public Rect[] rects;

		Mesh _mesh;
		Vector2[] _originalUvs;
		
		void Awake()
		{
			_mesh = GetComponent<MeshFilter>().mesh;
			_originalUvs = new Vector2[_mesh.uv.Length];
			for(int i = 0; i < _mesh.uv.Length; i++)
			{
				_originalUvs[i] = _mesh.uv[i];
			}
		}
		
		void Start()
		{
			if (skinOnStart)
			{
				ResetSkin();
				_mesh.uv = ShiftUVs(_originalUvs, rects[Random.Range(0, rects.Length)]);
			}
		}
		
		public void ResetSkin()
		{
			_mesh.uv = _originalUvs;
		}
		
		Vector2[] ShiftUVs(Vector2[] original, Rect rect)
		{
			Vector2[] skins = new Vector2[original.Length];
			for(int i = 0; i < original.Length; i++)
			{
				Vector2 skin = new Vector2(original[i].x, original[i].y);
				// Scales each UV by the rect's size, then offsets it by the rect's origin: rect
				// (0.5, 0, 0.5, 0.5) turns uv (1,1) into (1, 0.5).
				skin.x *= rect.width;
				skin.y *= rect.height;
				skin.x += rect.x;
				skin.y += rect.y;
				skins[i] = skin;
			}
			return skins;
		}
		
		Vector2[] ClearUVs(Vector2[] original)
		{
			Vector2[] skins = new Vector2[original.Length];
			for(int i = 0; i < original.Length; i++)
			{
				skins[0] = new Vector2();
			}
			return skins;
		}
	}
}
