// Part of the stand-in for NGUI 2.x, written from the game's callers: only its clipping modes are read (nothing is drawn).
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping { None, HardClip, AlphaClip, SoftClip }
}
