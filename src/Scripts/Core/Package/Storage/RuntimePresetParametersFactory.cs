using System;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.UnityBuildSystem;

namespace Zenmetor.DecisionTable
{
  // The parameters of this run: VERSION (the store version), PLATFORM and LANGUAGE, with the stored ones. A table's
  // RandomSeed deals the players' RANDOM numbers anew for that table.
  public class RuntimePresetParametersFactory : IRuntimePresetParametersFactory
  {
    public Dictionary<string, object> Create(Dictionary<string, object> source, DecisionTable.Options options)
    {
      Dictionary<string, object> parameters = source != null ? new Dictionary<string, object>(source) : new Dictionary<string, object>();
      parameters["VERSION"] = BuildInfo.bundleShortVersionString;
      parameters["PLATFORM"] = Application.platform.ToString();
      parameters["LANGUAGE"] = Application.systemLanguage.ToString();
      object random;
      if (options != null && options.seed.HasValue && parameters.TryGetValue(PersistentPresetParametersFactory.RANDOM_KEY, out random))
      {
        parameters[PersistentPresetParametersFactory.RANDOM_KEY] = new System.Random(options.seed.Value ^ Convert.ToInt32(random)).Next(100);
      }
      return parameters;
    }
  }
}
