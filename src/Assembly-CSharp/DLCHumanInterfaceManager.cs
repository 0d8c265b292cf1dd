/*
 * Wraps another preset-parameter factory and adds the current localization locale, under the key
 * LOCALE, to each dictionary that factory produces.
 */
using Zenmetor.DecisionTable;

public class DD2RuntimePresetParametersFactory : IRuntimePresetParametersFactory
{
	private IRuntimePresetParametersFactory _defaultFactory;

	public DD2RuntimePresetParametersFactory(IRuntimePresetParametersFactory defaultFactory)
	{
		_defaultFactory = defaultFactory;
	}

	public System.Collections.Generic.Dictionary<string, object> Create(System.Collections.Generic.Dictionary<string, object> source, DecisionTable.Options options)
	{
		System.Collections.Generic.Dictionary<string, object> dictionary = _defaultFactory.Create(source, options);
		// Dictionary.Add throws if the inner factory already put a LOCALE key in the dictionary,
		// so the inner factory must not supply one.
		dictionary.Add("LOCALE", Zenmetor.Localization.Strings.Locale);
		return dictionary;
	}
}
