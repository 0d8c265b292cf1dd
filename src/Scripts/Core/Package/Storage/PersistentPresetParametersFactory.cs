using System.Collections.Generic;

namespace Zenmetor.DecisionTable
{
  // The parameters kept for the player across runs: RANDOM, a number from 0 to 99 drawn once.
  public class PersistentPresetParametersFactory : IPersistentPresetParametersFactory
  {
    public const string RANDOM_KEY = "RANDOM";

    IParametersStorage _storage;

    public PersistentPresetParametersFactory(IParametersStorage storage)
    {
      _storage = storage;
    }

    public Dictionary<string, object> Create()
    {
      Dictionary<string, object> parameters = _storage.Load() ?? new Dictionary<string, object>();
      if (!parameters.ContainsKey(RANDOM_KEY))
      {
        parameters[RANDOM_KEY] = new System.Random().Next(100);
        _storage.Save(parameters);
      }
      return parameters;
    }
  }
}
