using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The settings of one post effect, a component of a PostProcessConfiguration's object: the effect shows while its
/// settings are enabled. Settings blend field by field (numbers, vectors and colours between, the rest at half way).
/// </summary>
public abstract class PostEffectSettings : MonoBehaviour
{
    public abstract Type GetPostEffectType();

    protected virtual void Awake()
    {
        PostProcessConfiguration configuration = GetComponent<PostProcessConfiguration>();
        if (configuration != null)
        {
            configuration.AddSettings(this);
        }
    }

    protected virtual void OnDestroy()
    {
        PostProcessConfiguration configuration = GetComponent<PostProcessConfiguration>();
        if (configuration != null)
        {
            configuration.RemoveSettings(this);
        }
    }

    public virtual void Blend(PostEffectSettings from, PostEffectSettings to, float lerpTime)
    {
        if (from == null || to == null)
        {
            return;
        }

        foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            object a = field.GetValue(from);
            object b = field.GetValue(to);
            if (field.FieldType == typeof(float))
            {
                field.SetValue(this, Mathf.Lerp((float)a, (float)b, lerpTime));
            }
            else if (field.FieldType == typeof(Vector3))
            {
                field.SetValue(this, Vector3.Lerp((Vector3)a, (Vector3)b, lerpTime));
            }
            else if (field.FieldType == typeof(Vector4))
            {
                field.SetValue(this, (Vector4)a + ((Vector4)b - (Vector4)a) * lerpTime);
            }
            else if (field.FieldType == typeof(Color))
            {
                field.SetValue(this, Color.Lerp((Color)a, (Color)b, lerpTime));
            }
            else
            {
                field.SetValue(this, lerpTime < 0.5f ? a : b);
            }
        }
    }

    public virtual void Clone(PostEffectSettings target)
    {
        foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            field.SetValue(target, field.GetValue(this));
        }
        target.enabled = enabled;
    }
}
