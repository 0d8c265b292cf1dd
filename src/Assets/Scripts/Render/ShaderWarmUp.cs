using UnityEngine;

namespace Rendering
{
    /// <summary>
    /// A shader is compiled at its first draw; setting up each material of the loaded level once, before play, keeps
    /// those hitches out of the first seconds of the fight.
    /// </summary>
    public static class ShaderWarmUp
    {
        public static void WarmUpSceneShaders()
        {
            Renderer[] renderers = (Renderer[])Object.FindObjectsOfType(typeof(Renderer));
            for (int i = 0; i < renderers.Length; i++)
            {
                Material[] materials = renderers[i].sharedMaterials;
                for (int j = 0; j < materials.Length; j++)
                {
                    if (materials[j] != null && materials[j].shader != null)
                    {
                        materials[j].SetPass(0);
                    }
                }
            }
        }
    }
}
