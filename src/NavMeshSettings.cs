/*
 * Stores named float settings in a serializable list.
 */
using System.Collections.Generic;

public class NavMeshSettings : UnityEngine.MonoBehaviour
{
    [System.Serializable]
    public class Prop
    {
        public string name;
        public float value;
        public void SetValue(string newName, float newValue)
        {
            name = newName;
            value = newValue;
        }
    }

    public List<Prop> Props;
    public void ValueChanged(string propName, float propValue)
    {
        // The list is created on first use.
        if (Props == null) 
            Props = new List<Prop>();

        // The first entry with a matching name is overwritten; otherwise a new entry is added, so
        // names added here stay unique.
        for (int i = 0; i < Props.Count; i++)
        {
            if (Props[i].name == propName)
            {
                Props[i].SetValue(propName, propValue);
                return;
            }
        }
        Prop newProp = new Prop();
        newProp.SetValue(propName, propValue);
        Props.Add(newProp);
    }
}
