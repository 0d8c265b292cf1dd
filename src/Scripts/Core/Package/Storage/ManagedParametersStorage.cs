/*
 * Persists a string-keyed parameter dictionary as XML at a fixed path through StorageManager. For
 * writing, the dictionary is first copied into an XmlDictionary.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Zenmetor.DecisionTable
{
  public class ManagedParametersStorage : IParametersStorage
  {
    string _path;
    public ManagedParametersStorage(string path)
    {
        _path = path;
    }

    public Dictionary<string, object> Load()
    {
	  XmlDictionary<string, object> parameters = new XmlDictionary<string, object>();
	  // Any exception from the read is swallowed, and an empty dictionary is returned instead.
	  try
	  { 
	   		parameters = StorageManager.ReadXmlFromLocation<XmlDictionary<string, object> >(_path);
	  }
	  catch (Exception)
	  {
	  }
	  return parameters;
    }

    public void Save(Dictionary<string, object> parameters)
    {
	  XmlDictionary<string, object> dict = new XmlDictionary<string, object>();
	  foreach(KeyValuePair<string, object> kvp in parameters)
	  {
		dict.Add(kvp.Key, kvp.Value);
	  }
	  StorageManager.WriteXmlToLocation(_path, dict);
      StorageManager.SetNoBackUpFlagForLocation(_path, true);
    }
  }
}
