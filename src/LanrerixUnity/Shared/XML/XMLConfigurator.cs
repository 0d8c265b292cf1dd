/*
 * Configures sibling components from XML when the object wakes. XMLConfigPath is split into a
 * resource path and an XPath, the document comes from XMLCache, and one node is selected. That
 * node's attributes and child elements, each named "Component.member", are written into the single
 * component of that type on this GameObject. Attributes are converted from text into fields or
 * properties; child elements are deserialized with XmlSerializer into fields. Missing pieces are
 * skipped and only logged when DebugLogging is on.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Text;
using System.Reflection;
using System.IO;
using System.Xml.Serialization;

public class XMLConfigurator : MonoBehaviour
{
    static bool DebugLogging = false;

    public string XMLConfigPath;    

    // HACK: for prefabs, Awake() is called a second time for the spawned instance
    // we want to run once per instance
    bool _Awaken = false;
    public bool Awaken
    { 
        get { return _Awaken; }
    }

    static void Log(string s)
    {
        if (DebugLogging)
        {
            Debug.Log (s);
        }
    }

    void Awake()
    {
        if (Awaken == true)
        {
            return;
        }

        // For example, "Configs/Enemy.xml/Root/Enemy" splits into "Configs/Enemy", the Resources
        // path without extension, and "/Root/Enemy", the XPath.
        string[] splitXMLConfigPath = XMLConfigPath.Split(new string[] { ".xml" }, StringSplitOptions.None);

        Log ("splitXMLConfigPath.Length: " + splitXMLConfigPath.Length);

        // splitXMLConfigPath.Length should equal two
        if (splitXMLConfigPath.Length == 2)
        {
            string xmlDocumentPath = splitXMLConfigPath[0];            
            Log ("xmlDocumentPath: " + xmlDocumentPath);

            XmlDocument xmlDocument = XMLCache.GetXMLDocument(xmlDocumentPath);

            if (xmlDocument != null)
            {
                Log ("xmlDocument: " + xmlDocument.ToString ());

                string xPath = splitXMLConfigPath[1];
                Log ("xPath: " + xPath);

                XmlNode node = xmlDocument.SelectSingleNode(xPath);

                if (node != null)
                {
                    PopulateFromNode(node);
                }
                else
                {
                    Log ("Failed to find node by: " + xPath);
                }
            }
            else
            {
                Log ("Failed to load xmlDocument");
            }
        }
    }

    /// <summary>
    /// FormatterConverter converts through IConvertible with the invariant culture, so "3.5"
    /// becomes a float regardless of device locale, while target types that are not IConvertible
    /// throw.
    /// </summary>
    public static object ConvertToType(object value, System.Type t)
    {
        System.Runtime.Serialization.FormatterConverter converter = 
            new System.Runtime.Serialization.FormatterConverter();
        
        return converter.Convert(value, t);
    }

    public virtual void PopulateFieldFromAttribute(string componentName, string fieldName, XmlNode attribute)
    {
        Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
        Type t = assembly.GetType(componentName);

        // A bare name such as "Light" is not found in this assembly, so it is retried as
        // "UnityEngine.Light" in the engine assembly.
        if (t == null)
        {
            assembly = Assembly.GetAssembly (typeof(UnityEngine.Object));
            t = assembly.GetType ("UnityEngine." 
                                  + componentName); 
            Log ("assembly: " + assembly.ToString ());
        }

        if (t != null)
        {
            Component[] components = GetComponents(t);

            // Only a single matching component is written; zero or several matches leave every
            // component untouched.
            if (components.Length == 1)
            {
                Component component = components[0];

                // GetField and GetProperty with only a name find public members alone, so private
                // serialized fields cannot be set this way.
                System.Reflection.FieldInfo fieldInfo = t.GetField(fieldName);
                if (fieldInfo != null)
                {
                    Log ("fieldInfo.FieldType: " + fieldInfo.FieldType.ToString ());
                    object result = ConvertToType(attribute.Value, fieldInfo.FieldType);
                    if (result != null)
                    {
                        fieldInfo.SetValue (component, result);
                    }
                }
                else
                {
                    PropertyInfo propertyInfo = t.GetProperty (fieldName);
                    if (propertyInfo != null)
                    {
                        Log ("propertyInfo.PropertyType: " + propertyInfo.PropertyType.ToString ());
                        object result = ConvertToType(attribute.Value, propertyInfo.PropertyType);
                        if (result != null)
                        {
                            propertyInfo.SetValue (component, result, null);
                        }
                    }
                    else
                    {
                        Log ("field/property " + fieldName + " not found");
                    }
                }
            }
            else
            {
                Log ("component " + t.ToString () + " not found");
            }
        }
        else
        {
            Log ("type " + componentName + " not found");
        }
    }

    public virtual void PopulateFromAttributes(XmlNode node)
    {
        XmlAttributeCollection attributes = node.Attributes;

        foreach (XmlNode attribute in attributes)
        {
            Log ("attribute: " + attribute.Name);

            // Names without exactly one dot, such as "id" or "A.B.C", are ignored.
            string[] splitAttribute = attribute.Name.Split(new char[] { '.' } );

            if (splitAttribute.Length == 2)
            {
                string componentName = splitAttribute[0];
                string fieldName = splitAttribute[1];

                Log ("componentName: " + componentName);
                Log ("fieldName: " + fieldName);

                PopulateFieldFromAttribute (componentName, fieldName, attribute);
            }
        }
    }

    // Turns a XmlNode into an instance of a class
    public static object DeserializeFromNode(XmlNode node, Type t)
    {
        // Instantiate
        XmlSerializer deserializer = new XmlSerializer(t, new XmlRootAttribute(node.Name));
        UTF8Encoding encoding = new UTF8Encoding();

        // The child's full outer XML, its own element included, is fed back to the serializer; the
        // XmlRootAttribute built from node.Name lets it accept a root named "Component.field"
        // instead of the type's name.
        MemoryStream stream = new MemoryStream(encoding.GetBytes(node.OuterXml));

        object result = deserializer.Deserialize (stream);  

        Log ("result: " + result.ToString ());

        return result;
    }

    public virtual void PopulateFieldFromChildNode(string componentName, string fieldName, XmlNode child)
    {
        Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
        // Unlike attributes, this lookup has no UnityEngine fallback and sets fields only, not
        // properties.
        Type t = assembly.GetType(componentName);

        if (t != null)
        {
            Component[] components = GetComponents(t);

            if (components.Length == 1)
            {
                Component component = components[0];

                System.Reflection.FieldInfo fieldInfo = t.GetField(fieldName);
                if (fieldInfo != null)
                {
                    Log ("fieldInfo.FieldType: " + fieldInfo.FieldType.ToString ());
                    object result = DeserializeFromNode (child, fieldInfo.FieldType);
                    if (result != null)
                    {
                        fieldInfo.SetValue (component, result);
                    }
                }
            }
        }
    }

    public virtual void PopulateFromChildNodes(XmlNode node)
    {
        // ChildNodes also yields text and comment nodes; their names, like "#text", contain no dot
        // and are skipped.
        foreach (XmlNode child in node.ChildNodes)
        {
            Log ("child: " + child.Name);

            string[] splitChild = child.Name.Split(new char[] { '.' } );

            if (splitChild.Length == 2)
            {
                string componentName = splitChild[0];
                string fieldName = splitChild[1];

                Log ("componentName: " + componentName);
                Log ("fieldName: " + fieldName);

                PopulateFieldFromChildNode (componentName, fieldName, child);
            }
        }
    }

    public virtual void PopulateFromNode(XmlNode node)
    {
        Log ("node: " + node.ToString ());

        // Attributes run first, so a child element targeting the same field overwrites the
        // attribute's value.
        PopulateFromAttributes(node);

        PopulateFromChildNodes (node);
    }    
}
