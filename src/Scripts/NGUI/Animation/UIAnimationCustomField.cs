/*
 * Animates a named field of a chosen component through reflection. Each update looks the field up
 * on the component's runtime type and stores the blend returned by the subclass's GetValue. If the
 * component or the field is missing, the update does nothing.
 */
using UnityEngine;
using System.Reflection;

public abstract class UIAnimationCustomField<Type> : UIAnimation where Type : struct
{
	public Type from;
	public Type to;
	public Component component;
	public string field;
	
	abstract protected Type GetValue(Type from, Type to, float factor);
	
	public UIAnimationAlpha Setup(Component component, string field, Type from, Type to, float delay, float duration, Interpolators.EasingType easingType)
	{
		this.component = component;
		this.field = field;
		this.from = from;
		this.to = to;
		return Setup(delay, duration, easingType) as UIAnimationAlpha;
	}

	protected override void OnUpdate(float factor)
	{
		if (component == null)
			return;
		
		// GetField(string) finds public fields only, so properties and private fields are ignored.
		FieldInfo fi = component.GetType().GetField(field);

		if(fi != null)
		{
			Type value = GetValue(from, to, factor);
			fi.SetValue(component, value);
		}
	}
}
