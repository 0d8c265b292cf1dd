using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The camera's post processing: it runs the program of its configuration's effects, ticking them every frame,
/// switches single effects on and off (a hit's blur, low health), and draws the chain over the camera's image and
/// over the cameras attached to it (a cutscene's).
/// </summary>
[RequireComponent(typeof(Camera))]
public class PostProcessManager : MonoBehaviour
{
    private const string COMPOSE_SHADER = "Renneren/Post Effect/Compose";

    // the size the effects' textures are made for (0: the screen's)
    private static int _screenWidth;
    private static int _screenHeight;

    public PostProcessConfiguration defaultConfiguration;

    public Shader composeShader;

    public PostProcessProgram.DebugOutput debugOutput = PostProcessProgram.DebugOutput.Nothing;

    private PostProcessProgram _program;
    private PostProcessConfiguration _programConfiguration;
    private readonly List<Camera> _attachedCameras = new List<Camera>();

    public static void SetScreenSize(int width, int height)
    {
        _screenWidth = width;
        _screenHeight = height;
    }

    public static void GetScreenSize(out int width, out int height)
    {
        width = _screenWidth > 0 ? _screenWidth : Screen.width;
        height = _screenHeight > 0 ? _screenHeight : Screen.height;
    }

    private PostProcessProgram Program
    {
        get
        {
            if (_programConfiguration != defaultConfiguration || (_program == null && defaultConfiguration != null))
            {
                BuildProgram();
            }
            return _program;
        }
    }

    private void BuildProgram()
    {
        DestroyProgram();
        _programConfiguration = defaultConfiguration;
        if (defaultConfiguration != null)
        {
            Shader shader = composeShader != null ? composeShader : Shader.Find(COMPOSE_SHADER);
            _program = new PostProcessProgram(shader, defaultConfiguration, camera);
        }
    }

    private void DestroyProgram()
    {
        if (_program != null)
        {
            _program.DestroyResources();
            _program = null;
        }
        _programConfiguration = null;
    }

    public void PlayEffectIfExists(Type effectType)
    {
        if (Program != null)
        {
            _program.PlayEffect(defaultConfiguration, effectType);
        }
    }

    public void StopEffectIfExists(Type effectType)
    {
        if (Program != null)
        {
            _program.StopEffect(defaultConfiguration, effectType);
        }
    }

    public void AttachCameraToPostProcess(Camera cam)
    {
        if (cam != null && !_attachedCameras.Contains(cam))
        {
            _attachedCameras.Add(cam);
        }
    }

    public void ReleaseCameraFromPostProcess(Camera cam)
    {
        _attachedCameras.Remove(cam);
    }

    private void Update()
    {
        if (Program != null)
        {
            _program.Update(defaultConfiguration);
        }
    }

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Render(source, destination);
    }

    // an attached camera has drawn its image
    private void OnPostRender()
    {
        foreach (Camera cam in _attachedCameras)
        {
            if (cam != null && cam.targetTexture != null)
            {
                Render(cam.targetTexture, null);
            }
        }
    }

    private void Render(RenderTexture source, RenderTexture destination)
    {
        if (Program == null || source == null)
        {
            Graphics.Blit(source, destination);
            return;
        }

        RenderTextureWrapper sourceWrapper = new RenderTextureWrapper(new SingleRenderTextureImpl(source));
        RenderTextureWrapper destinationWrapper = destination != null
            ? new RenderTextureWrapper(new SingleRenderTextureImpl(destination))
            : new RenderTextureWrapper(new SingleRenderTextureImpl(source.width, source.height));

        if (debugOutput != PostProcessProgram.DebugOutput.Nothing)
        {
            _program.ExecuteDebug(defaultConfiguration, sourceWrapper, sourceWrapper, destinationWrapper, debugOutput);
        }
        else
        {
            _program.Execute(defaultConfiguration, sourceWrapper, sourceWrapper, destinationWrapper);
        }
    }

    private void OnDestroy()
    {
        DestroyProgram();
    }
}
