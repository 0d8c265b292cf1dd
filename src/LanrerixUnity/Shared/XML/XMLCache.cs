/*
 * Loads XML text assets through Unity Resources and caches each parsed XmlDocument in a static
 * dictionary keyed by resource path, so repeated requests return the same instance until Clear
 * empties the cache.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class XMLCache
{
    static Dictionary<string, XmlDocument> documents = new Dictionary<string, XmlDocument>();

    public static XmlDocument GetXMLDocument(string path)
    {
        XmlDocument xmlDocument = null;

        // If we have already loaded and parsed the document, get it from cache
        if (documents.ContainsKey(path) == true)
        {
            xmlDocument = documents[path];
        }
        // Otherwise load and parse the document from resources
        else
        {
            // A missing asset falls through and returns null without touching the cache.
            TextAsset assetConfigXML = Resources.Load(path) as TextAsset;

            if (assetConfigXML != null)
            {
                xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;

                try
                {
                    xmlDocument.LoadXml(assetConfigXML.text);
                    documents[path] = xmlDocument;
                }
                catch (XmlException e)
                {
                    Debug.Log(e.Message);
                    // A parse failure returns null and stores nothing, so the next call for this
                    // path tries to load it again.
                    xmlDocument = null;
                }
            }
        }

        return xmlDocument;
    }

    public static void Clear()
    {
        documents.Clear();
    }
}
