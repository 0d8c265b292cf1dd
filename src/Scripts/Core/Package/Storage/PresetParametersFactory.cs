using System.Collections.Generic;

namespace Zenmetor.DecisionTable
{
  // A player's parameters for a decision table: the stored ones, completed with those of this run.
  public class PresetParametersFactory : IParametersFactory
  {
    IPersistentPresetParametersFactory _persistentFactory;
    IRuntimePresetParametersFactory _runtimeFactory;

    public PresetParametersFactory(IPersistentPresetParametersFactory persistentFactory, IRuntimePresetParametersFactory runtimeFactory)
    {
      _persistentFactory = persistentFactory;
      _runtimeFactory = runtimeFactory;
    }

    public Dictionary<string, object> Create(DecisionTable.Options options)
    {
      return _runtimeFactory.Create(_persistentFactory.Create(), options);
    }
  }
}
