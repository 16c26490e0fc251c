/*
 * Builds and updates a flat mesh that holds two projected blob shadows stretched along the light
 * direction. Callers set lightVector, then call SetShadowPosition for each shadow index, then
 * UpdateShadowMesh; the position step computes _dir, which the mesh step reads. Change flags let
 * each step skip work when neither the light nor a position moved more than a small threshold.
 * Every instance shares one shadow material through a static reference-counted holder, retained in
 * Awake and released in OnDestroy.
 */
using UnityEngine;

public class CharacterShadow : MonoBehaviour
{
	public const float DEFAULT_SHADOW_SIZE = 0.5f;
	const int SHADOW_COUNT = 2;
	const int VERTEX_COUNT = 6;
	/// <summary>
	/// Per shadow there are 6 vertices in three rows, forming two quads of two triangles each.
	/// </summary>
	const int INDEX_COUNT = 12; // = 2 (1shadow) x 3(a face) x 2(face count)


	MeshRenderer		_renderer;
	MeshFilter			_meshFilter;
	Mesh				_mesh;

	ShadowData[]		_shadows;
	Vector3[]			_verts;
	Vector2[]			_uvs;
	int[]				_tris;
	Vector3				_dir;
	public float		length = 3.0f;
	public float		size = DEFAULT_SHADOW_SIZE;
	public float		maxHeight = 2.0f;

	public float		rotation = 0f;

	public float		maxLength = 3.5f;

	private Vector3			_prevLightVectorValue;
	private bool			_lightVectorChanged = false;
	private Vector3[] 		_prevShadowPositions;
	private bool[]			_shadowPositionChanged;

	private static readonly ShadowMaterialHolder _SHADOW_MATERIAL_HOLDER = new ShadowMaterialHolder();

	public Vector3 lightVector
	{
		set {
			//シャドウ用のメッシュを毎フレーム作るのではなく、以前の状態と比較して計算をSkipできるように
			_lightVectorChanged = (_prevLightVectorValue - value).sqrMagnitude > 0.0001f;
			_prevLightVectorValue = value;

			if (!_lightVectorChanged) {
				return;
			}

			// Heading of the light's horizontal part in degrees; SetShadowPosition and
			// UpdateShadowMesh turn it back into a direction.
			rotation = Mathf.Atan2( value.z,value.x )* Mathf.Rad2Deg;

			//light vector
			//                       0.7
			//|-----------(x,y,z)------0------(0,-1,0)  
			var dot = Vector3.Dot(value, Vector3.down); //1~0.7の間
			var rate = (1 - dot)/0.7f; // light Vectorが地面に溜直剑になった時，rateは0

			//rateをmaxLengthに変換する ...
			length = Mathf.Clamp01(rate) * maxLength;
			if(length < 1) {
				length = 1;
			}
		}
	}

	private void Awake ()
	{
		_renderer = gameObject.AddComponent<MeshRenderer>();
		_meshFilter = gameObject.AddComponent<MeshFilter>();
		
		_mesh = new Mesh ();
		_mesh.hideFlags = HideFlags.DontSave;
		_meshFilter.mesh = _mesh;

		_shadows = new ShadowData[SHADOW_COUNT];
		_prevShadowPositions = new Vector3[SHADOW_COUNT];
		_shadowPositionChanged = new bool[ SHADOW_COUNT ];
		for( int i = 0; i < _shadows.Length; i ++)
		{
			// Starting positions are random within ±0.5 on x and z until SetShadowPosition
			// overwrites them.
			_shadows[ i ] = new ShadowData() { position = new Vector3( Random.Range( -0.5f, 0.5f ), 0f, Random.Range( -0.5f, 0.5f ) ), size = new Vector2( 0.6f, 0.6f )  };
		}

		// 12 vertex slots hold 2 shadows × 6 vertices; the triangle array holds 2 shadows × 2
		// quads × 6 indices.
		_verts = new Vector3[INDEX_COUNT];
		_uvs = new Vector2[INDEX_COUNT];
		_tris = new int[4 * 3 * 2]; 

		_renderer.sharedMaterial = _SHADOW_MATERIAL_HOLDER.Retain();

		for( int i = 0; i < SHADOW_COUNT; i ++)
		{
			var halfUV = new Vector2( 0, 0 );
			for( int j = 0; j < VERTEX_COUNT;  j ++ )
			{
				halfUV.x = j % 2 == 0 ? 0.0f : 1.0f;
				// UV x alternates 0,1 and y runs 0,0,0.5,0.5,1,1, giving the texture three rows
				// along the shadow's length.
				halfUV.y = (j / 2) / 2.0f;
				_uvs[ i * VERTEX_COUNT + j ] = halfUV;
			}

			for( var j=0; j < 2; j ++ )
			{
				var index = i * INDEX_COUNT + j * 6;
				var vertexIndex = i * 6 + j * 2;

				// Quad (v, v+2, v+1)/(v+1, v+2, v+3); j=0 covers vertices 0–3 and j=1 covers 2–5
				// of each shadow.
				_tris[ index ] = vertexIndex;
				_tris[ index+1 ] = vertexIndex + 2;
				_tris[ index+2 ] = vertexIndex + 1;
				_tris[ index+3 ] = vertexIndex + 1;
				_tris[ index+4 ] = vertexIndex + 2;
				_tris[ index+5 ] = vertexIndex + 3;
			}
		}

		_mesh.vertices = _verts;
		_mesh.uv = _uvs;
		_mesh.triangles = _tris;
		_mesh.MarkDynamic();
		// Fixed bounds near the origin, since the vertices change at run time; SetBounds can
		// replace them.
		_mesh.bounds = new Bounds( new Vector3( 0,0.5f,0 ), new Vector3( 0.4f,1f,0.4f ) );
	}

	private void OnDestroy()
	{
		_renderer = null;
		_meshFilter = null;
		if( _mesh != null )
		{
			DestroyImmediate( _mesh );
		}
		_mesh = null;
		// Drops this instance's reference, and the last release destroys the shared material.
		_SHADOW_MATERIAL_HOLDER.Release();
	}

	void OnEnable()
	{
		if( _renderer != null )
		{
			_renderer.enabled = true;
		}
	}
	
	void OnDisable()
	{
		if( _renderer != null )
		{
			_renderer.enabled = false;
		}
	}

	/// <summary>
	/// Sets each shadow's changed flag; UpdateShadowMesh rebuilds the vertices of any shadow whose
	/// flag is still set.
	/// </summary>
	public void MarkAsChanged() {
		if (_shadowPositionChanged != null) {
			for (var i = 0; i < _shadowPositionChanged.Length; i++) {
				_shadowPositionChanged[i] = true;
			}
		}
	}

	public void SetShadowPosition( int index, Vector3 position )
	{
		var scale = this.transform.lossyScale;
		// Divides x and z by the world scale so the offset matches the mesh's local space; y is
		// kept as the height.
		position.x = position.x / scale.x;
		position.z = position.z / scale.z;

		//positionが変更されているか?
		_shadowPositionChanged[index] = (_prevShadowPositions[index] - position).sqrMagnitude > 0.0001f;
		_prevShadowPositions[index] = position;
		if  (  !_lightVectorChanged 
				&& !_shadowPositionChanged[index]
			) {
			//位置は動かなかったので、計算Skip
			return;
		}

		_dir = new Vector3( Mathf.Cos( rotation * Mathf.Deg2Rad ), 0f, Mathf.Sin( rotation * Mathf.Deg2Rad ) );
		_dir *= size;
		var height = position.y;

		{
			position.y = 0;

			if( height < 0 ) height = 0;

			// The shadow moves along the light by height × length × size, clamped at ground level.
			// For example, height 1, length 2 and size 0.5 shift it 1 unit.
			position = position + _dir * ( height * length );
		}

		_shadows[ index ].position =  position;
	}
	
	public void UpdateShadowMesh ()
	{
		// This vector sits at 135° from the light heading, and its 90° turn gives the second
		// corner. The two corners are size apart, centred size/2 behind the position.
		var halfUV = new Vector2( Mathf.Cos( ( rotation +　135f　) * Mathf.Deg2Rad ), Mathf.Sin((rotation + 135f) * Mathf.Deg2Rad) );
		halfUV *= (size * 0.5f * 1.4142f);

		var isMeshChanged = false;
		for( int i = 0; i < SHADOW_COUNT; ++ i )
		{
			if  (  !_lightVectorChanged 
					&& !_shadowPositionChanged[i]
				) {
				continue;
			}


			var s = _shadows[ i ];
			var position = s.position;
			_verts[ i * 6 + 0 ] = position + new Vector3(  halfUV.x, 0f, halfUV.y );
			_verts[ i * 6 + 1 ] = position + new Vector3( -halfUV.y, 0f, halfUV.x );
			// The middle row lies half of _dir ahead and the far row length × _dir ahead, matching
			// UV rows 0.5 and 1.
			_verts[ i * 6 + 2 ] = _verts[i*6+0] + _dir * 0.5f;
			_verts[ i * 6 + 3 ] = _verts[i*6+1]+ _dir * 0.5f;
			_verts[ i * 6 + 4 ] = _verts[i*6+0] + _dir * length;
			_verts[ i * 6 + 5 ] = _verts[i*6+1] + _dir * length;
			
			
			_shadowPositionChanged[i] = false;
			isMeshChanged = true;
		}

		// The light flag is cleared only here, so it must stay set through every SetShadowPosition
		// call of the frame.
		_lightVectorChanged = false;
		if  (  isMeshChanged )
		{
			_mesh.vertices = _verts;
		}
	}

	public void SetBounds( Bounds bounds )
	{
		if( _mesh != null )
		{
			_mesh.bounds = bounds;
		}
	}

	public static CharacterShadow Create( int layer, int id )
	{
		var go = new GameObject( "CharacterShadow_" + id );
		go.layer = layer;
		return go.AddComponent<CharacterShadow>();
	}

	public class ShadowData
	{
		public Vector3		position;
		public Color32		color;
		public Vector2		size;
	}

	private abstract class AbstSharedMaterialHolder
	{
		protected int _referenceCount;
		
		protected Material _material;
		
		public Material Retain()
		{
			++_referenceCount;
			
			if( _material == null )
			{
				_material = _CreateMaterial();
			}

			return _material;
		}

		public void Release()
		{
			// Reference count never drops below 0, and the material is destroyed once no holder
			// remains.
			_referenceCount = Mathf.Max( 0, _referenceCount - 1 );
			
			if( _referenceCount > 0 )
			{
				return;
			}
			
			if( _material != null )
			{
				UnityEngine.Object.DestroyImmediate( _material );
			}

			_material = null;
		}
		
		protected abstract Material _CreateMaterial();
	}
	
	private class ShadowMaterialHolder : AbstSharedMaterialHolder
	{
		protected override Material _CreateMaterial()
		{
			var material	= new Material( Shader.Find( "Main/CharacterShadow" ) );
			material.hideFlags = HideFlags.DontSave;
			material.mainTexture = Resources.Load<Texture2D>( "Textures/CharacterShadowTexture" );

			return material;
		}
	}
}
