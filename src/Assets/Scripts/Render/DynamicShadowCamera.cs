using UnityEngine;

namespace Rendering
{
    /// <summary>
    /// The camera that adds the moving objects' shadows to the level's shadow map: RenderManager puts it under itself
    /// when dynamic shadows are on, and once the static shadows are baked it takes the shadow volume's view and the
    /// shadow map's depth, and renders every frame all but the static geometry with the shadow caster shader.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class DynamicShadowCamera : MonoBehaviour
    {
        private const string SHADOW_MAP_SHADER_NAME = "DD2/ShadowCollector/StaticShadowMap";
        private const string SHADOW_MAP_SHADER_TAG = "ShadowCaster";

        private Shader _shadowShader;
        private bool _initialized;

        public void Init(RenderTexture depthTexture, Camera shadowCamera)
        {
            Camera shadowMapCamera = camera;
            shadowMapCamera.CopyFrom(shadowCamera);
            shadowMapCamera.cullingMask = ~(1 << LayerMask.NameToLayer("StaticGeometry"));
            shadowMapCamera.clearFlags = CameraClearFlags.Nothing;
            shadowMapCamera.enabled = false;
            shadowMapCamera.SetTargetBuffers(depthTexture.colorBuffer, depthTexture.depthBuffer);

            _shadowShader = Shader.Find(SHADOW_MAP_SHADER_NAME);
            _initialized = true;
        }

        private void LateUpdate()
        {
            if (_initialized)
            {
                camera.RenderWithShader(_shadowShader, SHADOW_MAP_SHADER_TAG);
            }
        }
    }
}
