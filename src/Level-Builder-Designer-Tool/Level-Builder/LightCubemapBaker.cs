/*
 * Bakes a per-light occlusion cubemap and uses it for per-vertex lighting. Bake renders from the
 * light's position into a temporary cubemap with a replacement shader, keeps the red channel of
 * each face as a float array, and destroys the camera and texture. CalculateLightingValue picks
 * the face and texel a vertex direction falls on and compares the stored value with the vertex
 * distance to decide whether the vertex is lit. AddNativeBaker hands the same arrays to the native
 * side, and both need Bake to have run, since the arrays are null until then.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
[System.Serializable]
public class LightCubemapBaker : MonoBehaviour {

	private Cubemap _cubeTexture;
	public LightCubemapBakeQuality BakeQuality = LightCubemapBakeQuality.LightBakeQualityHigh;
	private	int _cubemapTextureSize = 128;
	private float _cubemapTextureSizeF = 128.0f;
	
	/// <summary>
	/// One float per texel in the pixel order returned by Cubemap.GetPixels, indexed as v *
	/// _cubemapTextureSize + u.
	/// </summary>
	private float[] _distance_neg_x;
	private float[] _distance_pos_x;
	private float[] _distance_neg_y;
	private float[] _distance_pos_y;
	private float[] _distance_neg_z;
	private float[] _distance_pos_z;
	private bool baked = false;

	public void Bake(LightmapPreset currentLP) {
		
		//Shorthand out if we are being asked to bake a light from the wrong current LP.
		LightmapPreset thisLP = this.gameObject.GetComponentInParent<LightmapPreset>();
		// A light inside a LightmapPreset other than the one being baked disables itself, which
		// also makes AddNativeBaker and the lighting calculations return early. A light with no
		// preset parent is always baked.
		if (thisLP != null && currentLP != thisLP) {
			enabled = false;
			return;
		}

		switch(BakeQuality)
		{
			case LightCubemapBakeQuality.LightBakeQualityLow:
				_cubemapTextureSize = 32;
				_cubemapTextureSizeF = 32.0f;
			break;
			
			case LightCubemapBakeQuality.LightBakeQualityMeidum:
				_cubemapTextureSize = 64;
				_cubemapTextureSizeF = 64.0f;
			break;
			
			case LightCubemapBakeQuality.LightBakeQualityHigh:
				_cubemapTextureSize = 128;
				_cubemapTextureSizeF = 128.0f;
			break;
			
			case LightCubemapBakeQuality.LightBakeQualityUltraHigh:
				_cubemapTextureSize = 256;
				_cubemapTextureSizeF = 256.0f;
			break;
		}
		
		_cubemapTextureSize = 64;
		_cubemapTextureSizeF = 64.0f;
		
		//Create a temp camera
		Camera cubemapRenderingCamera = null;
		// Hidden, unsaved camera at the light position, disabled so it renders only through the
		// explicit RenderToCubemap call.
		GameObject go = new GameObject("CubemapCamera", new System.Type[]{typeof(Camera)});
		go.hideFlags = HideFlags.HideAndDontSave;
		go.transform.position = this.transform.position;
		go.transform.rotation = Quaternion.identity;
		cubemapRenderingCamera = go.camera;
		cubemapRenderingCamera.farClipPlane = 1000.0f;
		cubemapRenderingCamera.enabled = false;

		//build cube map textures
		_cubeTexture = new Cubemap(_cubemapTextureSize, TextureFormat.ARGB32, false);
		_cubeTexture.hideFlags = HideFlags.HideAndDontSave;
		cubemapRenderingCamera.transform.position = this.transform.position;
		cubemapRenderingCamera.SetReplacementShader( Shader.Find( "DD2/Internal/CustomDepth" ), string.Empty );
		// Face mask 63 has all six face bits set, so every face is rendered.
		cubemapRenderingCamera.RenderToCubemap(_cubeTexture, 63);
		
		Color[] pixels = _cubeTexture.GetPixels(CubemapFace.NegativeX);
		ConvertPixelsToDistance(ref pixels, ref _distance_neg_x);
		
		pixels = _cubeTexture.GetPixels(CubemapFace.NegativeY);
		ConvertPixelsToDistance(ref pixels, ref _distance_neg_y);
		
		pixels = _cubeTexture.GetPixels(CubemapFace.NegativeZ);
		ConvertPixelsToDistance(ref pixels, ref _distance_neg_z);
		
		pixels = _cubeTexture.GetPixels(CubemapFace.PositiveX);
		ConvertPixelsToDistance(ref pixels, ref _distance_pos_x);
		
		pixels = _cubeTexture.GetPixels(CubemapFace.PositiveY);
		ConvertPixelsToDistance(ref pixels, ref _distance_pos_y);
		
		pixels = _cubeTexture.GetPixels(CubemapFace.PositiveZ);
		ConvertPixelsToDistance(ref pixels, ref _distance_pos_z);

		// Only the six distance arrays outlive the bake; the camera object and cubemap are
		// destroyed.
		LevelBuilderUtility.DestroySafe(go);
		LevelBuilderUtility.DestroySafe(_cubeTexture);
		_cubeTexture = null;
		baked = true;
	}
	
	/// <summary>
	/// The light is identified on the native side by this component's instance ID.
	/// </summary>
	public void AddNativeBaker()
	{
		if (!enabled || !baked) return;

		Vector3 pos = transform.position;
		Light l = gameObject.light;

		DD2NativeAPI.DD2Native_AddBakedLight(
			GetInstanceID(),
			new float[]{pos.x, pos.y, pos.z},
			l.range,
			l.intensity,
			new float[]{l.color.r, l.color.g, l.color.b, l.color.a},
			_cubemapTextureSize,
			_distance_pos_x,
			_distance_pos_y,
			_distance_pos_z,
			_distance_neg_x,
			_distance_neg_y,
			_distance_neg_z
		);
	}

	private void ConvertPixelsToDistance(ref Color[] pixels, ref float[] distances)
	{
		distances = new float[pixels.Length];
		for(int i=0; i<pixels.Length; ++i)
		{
			distances[i] = pixels[i].r;
		}
	}
	
	public Color CalculateLightingColor(Vector3 vertexPos, Vector3 normal)
	{
		if(!enabled) return Color.black;
		return light.color * CalculateLightingValue(vertexPos, normal);
	}
	
	public float CalculateLightingValue(Vector3 vertexPos, Vector3 normal)
	{
		if(!enabled) return 0.0f;
		
		// Direction from the light to the vertex, normalized after the zero-length check so a
		// vertex at the light position returns 0 instead of dividing by zero.
		Vector3 offsetedVertexPos = vertexPos - transform.position;
		float length = offsetedVertexPos.magnitude;
		if(length <= 0.0f) return 0.0f;
		offsetedVertexPos /= length;
		
		// Negated because the normal must face back toward the light; surfaces facing away clamp
		// to 0.
		float ndotl = Mathf.Clamp01(Vector3.Dot(-offsetedVertexPos, normal));
	
		//Calc max axis dir
		float absX = Mathf.Abs(offsetedVertexPos.x);
		float absY = Mathf.Abs(offsetedVertexPos.y);
		float absZ = Mathf.Abs(offsetedVertexPos.z);
		
		//find out which face are we supposed to look up
		float uc = 0.0f;
		float vc = 0.0f;
		
		//array of distance to the current light reaching direction in the normalized space
		float mappedMaxAxis = 0.0f;
		float[] toSampleFaceDistance;
		
		// The component with the largest magnitude picks the cube face, and ties favour X, then Y.
		if(absX >= absY && absX >= absZ)
		{
			if(offsetedVertexPos.x>0.0f)
			{
				uc = -offsetedVertexPos.z;
				vc = -offsetedVertexPos.y;
				mappedMaxAxis = offsetedVertexPos.x;
				toSampleFaceDistance = _distance_pos_x;
			}
			else
			{
				uc = offsetedVertexPos.z;
				vc = -offsetedVertexPos.y;
				mappedMaxAxis = offsetedVertexPos.x;
				toSampleFaceDistance = _distance_neg_x;
			}
		}
		else if(absY >= absX && absY >= absZ)
		{
			if(offsetedVertexPos.y>0.0f)
			{
				uc = offsetedVertexPos.x;
				vc = offsetedVertexPos.z;
				mappedMaxAxis = offsetedVertexPos.y;
				toSampleFaceDistance = _distance_pos_y;
			}
			else
			{
				uc = offsetedVertexPos.x;
				vc = -offsetedVertexPos.z;
				mappedMaxAxis = offsetedVertexPos.y;
				toSampleFaceDistance = _distance_neg_y;
			}
		}
		else
		{
			if(offsetedVertexPos.z>0.0f)
			{
				uc = offsetedVertexPos.x;
				vc = -offsetedVertexPos.y;
				mappedMaxAxis = offsetedVertexPos.z;
				toSampleFaceDistance = _distance_pos_z;
			}
			else
			{
				uc = -offsetedVertexPos.x;
				vc = -offsetedVertexPos.y;
				mappedMaxAxis = offsetedVertexPos.z;
				toSampleFaceDistance = _distance_neg_z;
			}
		}
		
		//normalize value to 0~0.5
		float ma = 0.5f/Mathf.Abs(mappedMaxAxis);
		
		//Flip bottom and top
        //Flip left and right
		int u = Mathf.CeilToInt( (uc*ma + 0.5f) * _cubemapTextureSizeF);
		int v = Mathf.CeilToInt((vc*ma + 0.5f) * _cubemapTextureSizeF );
		
		//CLAMP
		u = (u < _cubemapTextureSize) ?  u : (_cubemapTextureSize - 1);
		v = (v < _cubemapTextureSize) ?  v : (_cubemapTextureSize - 1);

		float distToMask = toSampleFaceDistance[v * _cubemapTextureSize + u];
		
		float distOfCurrentFragment = length / 20.0f;
		
		// The vertex counts as lit when the stored value exceeds length / 20 minus a 0.1 margin: a
		// vertex 10 units away scales to 0.5 and is lit if the stored value is above 0.4.
		if(distToMask > distOfCurrentFragment - 0.1f) 
		{
			return CalcAttenuation(length + 0.0001f, ndotl);
		}
		return 0.0f;
	}
	
	private float CalcAttenuation(float dist, float ndotl)
	{
		float range = light.range;
		float lightIntensity = light.intensity;
        // quadratic attenuation
        float falloff = range / (range + dist);
        return (falloff * falloff) * ndotl * lightIntensity;
	}
}
