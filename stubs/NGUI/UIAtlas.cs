// Part of the stand-in for NGUI 2.x, written from the game's callers: a sprite atlas (a MonoBehaviour asset in NGUI 2.x),
// a material and the list of its sprites. The art is blank.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    [Serializable]
    public class Sprite
    {
        public string name = "Unity Bug";
        public Rect outer = new Rect(0f, 0f, 1f, 1f);
        public Rect inner = new Rect(0f, 0f, 1f, 1f);
    }

    [SerializeField] Material material;
    [SerializeField] List<Sprite> sprites = new List<Sprite>();

    public Material spriteMaterial { get { return material; } set { material = value; } }
    public List<Sprite> spriteList { get { return sprites; } set { sprites = value; } }

    public Sprite GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        foreach (Sprite s in sprites) if (s != null && s.name == name) return s;
        return null;
    }
}
