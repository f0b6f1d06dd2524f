/*
 * Picks one tile of a grid-shaped texture atlas by remapping the mesh's UVs. Awake stores offset,
 * scaled copies for ResetSkin to restore. SetSkin remaps the mesh's current UVs, so a second call
 * without ResetSkin shrinks the previous result again.
 */
using UnityEngine;

namespace Garralia.MazeGame.Game.Utils
{

	[RequireComponent(typeof(MeshFilter))]
	public class MZModelSkinner : MonoBehaviour
	{
	
		public int gridX;
		public int gridY;
		public float scale = 1.0f;
		public float scaleRL=1.0f;
		
		Mesh _mesh;
		Vector2[] _originalUvs;
		
		void Awake()
		{
			_mesh = GetComponent<MeshFilter>().mesh;
			_originalUvs = new Vector2[_mesh.uv.Length];
			for(int i = 0; i < _mesh.uv.Length; i++)
			{
				_originalUvs[i] = _mesh.uv[i] * scaleRL;
				// Scale only shifts the UVs: a scale of 0.8 adds (1 - 0.8) * 0.5 = 0.1 to both
				// axes.
				_originalUvs[i].x += (1.0f - scale) * 0.5f;
				_originalUvs[i].y += (1.0f - scale) * 0.5f;
			}
		}
		
		public void ResetSkin()
		{
			_mesh.uv = _originalUvs;
		}
		
		public void SetSkin(int index)
		{
			_mesh.uv = ShiftUVs(_mesh.uv, index, gridX, gridY);
		}
		
		public void SetSkin(int index, int gridX, int gridY)
		{
			_mesh.uv = ShiftUVs(_mesh.uv, index, gridX, gridY);
		}
		
		Vector2[] ShiftUVs(Vector2[] original, int index, int gridCountX, int gridCountY)
		{
			// Cells count left to right from the top row. Index 5 on a 4x4 grid gives column 1 and
			// row 2 from the bottom, an offset of (0.25, 0.5), and maps uv (1,1) to (0.5, 0.75). A
			// negative index sets every UV to (0,0).
			float x = index % gridCountX;
			float y = gridCountY - index / gridCountX - 1;
			
			float mod_x = 1.0f / gridCountX;
			float mod_y = 1.0f / gridCountY;
			
			float ux = mod_x * x;
			float uy = mod_y * y;
			
			Vector2[] skins = new Vector2[original.Length];
			for(int i = 0; i < original.Length; i++)
			{
				Vector2 skin = new Vector2(original[i].x, original[i].y);
				skin.x /= gridCountX;
				skin.y /= gridCountY;
				skin.x += ux;
				skin.y += uy;
				if(index < 0)
				{
					skin.x = 0;
					skin.y = 0;
				}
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
