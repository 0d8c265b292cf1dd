/*
 * Renders a shadow map from a camera aimed along a light at a point of interest, blurs it, and
 * publishes it with a world-to-texture matrix as shader globals. Start creates two textures,
 * insets the viewport by one texel, builds the matrix and spawns a copy of the interest object on
 * the Shadow layer. Update moves the camera and refreshes the matrix and globals each frame.
 * OnPostRender blurs each new render, and OnDestroy frees the textures and the copy.
 */
using UnityEngine;
/// <summary>
/// Start renders through the replacement shader into an RGB565 texture cleared to white.
/// camera.rect leaves a one-texel border outside the view: at 1024 a texel is about 0.000977, so
/// the view spans about 0.998 of each axis.
/// </summary>
public class WeaponShadow : MonoBehaviour{public Material blurMaterial;public Shader shader;public
Color colors;public float blurStrength;public Light LightDirection;public Transform
InterestPointTransform;public Vector3 InterestObjectLocalScale;private GameObject
interestObjDublicate;public int ShadowMapWidth=1024;public int ShadowMapHeight=1024;public
string shaderTag="ShadowCaster";public float cameraOffsetFromInterestPoint=10.0f;public
Vector4 offsets=new Vector4(0.1f,-0.125f,0,0);public string shadowSamplerGlobalParamName=
"_ShadowMap";public string shadowMatrixGlobalParamName="_ShadowMapMatrix";private
Matrix4x4 _shadowMapScaledProjectionMatrix;private RenderTexture
_targetTexture;private RenderTexture _targetTextureBlur;private void Start(){_targetTexture
=
MakeTargetTexture();_targetTextureBlur=MakeTargetTexture();ClearShadowMap(_targetTexture);camera.targetTexture=
_targetTexture;camera.SetReplacementShader(shader,string.Empty);Shader.SetGlobalTexture(shadowSamplerGlobalParamName,
_targetTexture);Vector2 normalizedTexelSize=new Vector2(1.0f/ShadowMapWidth,
1.0f/ShadowMapHeight);Vector2 normalizedShadowMapSize=new Vector2(1.0f-2.0f*normalizedTexelSize.x,
1.0f-2.0f*normalizedTexelSize.y);camera.rect=new Rect(normalizedTexelSize.x,
normalizedTexelSize.y,normalizedShadowMapSize.x,normalizedShadowMapSize.y);CalculateScaleMatrix(normalizedShadowMapSize,
normalizedTexelSize);UpdateShadowCameraOrientation();UpdateShadowCameraPosition();
// The global matrix takes world positions through the camera view and the scaled projection to
// shadow-map coordinates; the camera's facing follows the light's forward vector and is set only
// here.
Shader.SetGlobalMatrix(shadowMatrixGlobalParamName,
_shadowMapScaledProjectionMatrix*camera.worldToCameraMatrix);transform.localRotation=Quaternion.LookRotation(LightDirection.transform.forward);interestObjDublicate
= Instantiate(InterestPointTransform.gameObject, InterestPointTransform.position, 
			InterestPointTransform.rotation) as GameObject;interestObjDublicate.layer=LayerMask.NameToLayer("Shadow");}private
void Update(){Shader.SetGlobalVector("_ShadowmapOffsets",offsets);Shader.SetGlobalColor("_ShadowmapColors",colors);
// The duplicate's scale follows InterestObjectLocalScale every frame.
interestObjDublicate.transform.localScale=InterestObjectLocalScale;
// Keeps the camera cameraOffsetFromInterestPoint units back along its forward axis from the
// interest point.
UpdateShadowCameraOrientation();UpdateShadowCameraPosition();
// Recomputed after the move, because worldToCameraMatrix changes with the camera's position.
Shader.SetGlobalMatrix(shadowMatrixGlobalParamName,
_shadowMapScaledProjectionMatrix*camera.worldToCameraMatrix);}void
UpdateShadowCameraOrientation(){}private void UpdateShadowCameraPosition()
{transform.position=InterestPointTransform.position-transform.forward*cameraOffsetFromInterestPoint;}private
RenderTexture MakeTargetTexture(){RenderTexture
result=new RenderTexture(ShadowMapWidth,ShadowMapHeight,0,RenderTextureFormat.RGB565);result.name="ShadowMap";result.filterMode
=
FilterMode.Bilinear;result.hideFlags=HideFlags.HideAndDontSave;return
result;}private void CalculateScaleMatrix(Vector2 normalizedShadowMapSize,Vector2
 normalizedTexelSize){Vector2
     scale=normalizedShadowMapSize*0.5f;Matrix4x4 result=new
     Matrix4x4();result[0,0]=scale.x;result[1,1]=scale.y;result[2,2]=0.5f;result.SetColumn(3,
     new Vector4(scale.x+normalizedTexelSize.x,scale.y+normalizedTexelSize.y,0.5f,1.0f));
     // The scale matrix maps clip-space x and y from -1..1 to scale*(v+1)+texel and z to 0..1.
     // With 1024 texels, -1 lands at about 0.000977 and 1 at about 0.999023, matching the inset
     // viewport.
     _shadowMapScaledProjectionMatrix=result*camera.projectionMatrix;}private
     void OnPostRender(){blurMaterial.SetVector("offsets",new
     Vector4(blurStrength,0,0,0));Graphics.Blit(_targetTexture,_targetTextureBlur,blurMaterial);blurMaterial.SetVector("offsets",new
     Vector4(0,blurStrength,0,0));Graphics.Blit(_targetTextureBlur,_targetTexture,blurMaterial);blurMaterial.SetVector("offsets",new
     Vector4(blurStrength,0,0,0));Graphics.Blit(_targetTexture,_targetTextureBlur,blurMaterial);blurMaterial.SetVector("offsets",new
     Vector4(0,blurStrength,0,0));Graphics.Blit(_targetTextureBlur,_targetTexture,blurMaterial);blurMaterial.SetVector("offsets",new
     Vector4(blurStrength,0,0,0));Graphics.Blit(_targetTexture,_targetTextureBlur,blurMaterial);blurMaterial.SetVector("offsets",new
     Vector4(0,blurStrength,0,0));Graphics.Blit(_targetTextureBlur,_targetTexture,blurMaterial);blurMaterial.SetVector("offsets",new
     Vector4(blurStrength,0,0,0));Graphics.Blit(_targetTexture,_targetTextureBlur,blurMaterial);blurMaterial.SetVector("offsets",new
     Vector4(0,blurStrength,0,0));Graphics.Blit(_targetTextureBlur,_targetTexture,blurMaterial);
     // OnPostRender runs six pairs of blits, an x-offset pass then a y-offset pass, ping-ponging
     // between the two textures; each pair ends in _targetTexture, the texture published as the
     // global sampler.
     blurMaterial.SetVector("offsets",new Vector4(blurStrength,0,0,0));Graphics.Blit(_targetTexture,
     _targetTextureBlur,blurMaterial);blurMaterial.SetVector("offsets",new
     Vector4(0,blurStrength,0,0));Graphics.Blit(_targetTextureBlur,_targetTexture,blurMaterial);blurMaterial.SetVector("offsets",new
     Vector4(blurStrength,0,0,0));Graphics.Blit(_targetTexture,_targetTextureBlur,blurMaterial);blurMaterial.SetVector("offsets",new
     Vector4(0,blurStrength,0,0));Graphics.Blit(_targetTextureBlur,_targetTexture,blurMaterial);}private
     void ClearShadowMap(RenderTexture texture){RenderTexture.active=texture;GL.Viewport(new
     Rect(0,0,ShadowMapWidth,ShadowMapHeight));GL.Clear(true,true,new
     Color(1.0f,1.0f,1.0f,0.0f));RenderTexture.active=null;}private void OnDestroy()
     {if(interestObjDublicate){interestObjDublicate.gameObject.DestroySafe();}if(_targetTexture!=null){if(_targetTexture.IsCreated()){_targetTexture.Release();}
         // The textures use HideAndDontSave, so they are released and destroyed here by hand.
         // OnDrawGizmos creates, clears and publishes a texture when none exists, such as before
         // Start has run.
         DestroyImmediate(_targetTexture);_targetTexture=null;}if(_targetTextureBlur!=null){if(_targetTextureBlur.IsCreated())
         {_targetTextureBlur.Release();}DestroyImmediate(_targetTextureBlur);_targetTextureBlur=null;}}private
     void OnDrawGizmos(){if(_targetTexture==null){_targetTexture=MakeTargetTexture();ClearShadowMap(_targetTexture);Shader.SetGlobalTexture(shadowSamplerGlobalParamName,
     _targetTexture);}}}
