using System;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// A Vector3 as the configs write it: x, y and z attributes.
/// </summary>
[Serializable]
public struct Vector3S
{
	[XmlAttribute("x")]
	public float x;

	[XmlAttribute("y")]
	public float y;

	[XmlAttribute("z")]
	public float z;

	public Vector3S(float x, float y, float z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public static implicit operator Vector3(Vector3S v)
	{
		return new Vector3(v.x, v.y, v.z);
	}

	public static implicit operator Vector3S(Vector3 v)
	{
		return new Vector3S(v.x, v.y, v.z);
	}
}
