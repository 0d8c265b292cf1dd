using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// A tree creator whose elements refer to the dummies of the scene (spawners, points) and take their parameters
/// from external variables: children with ExternalVariable, whose values come from the mission's data
/// ("bN.key=value") over the defaults of Externals.xml.
/// </summary>
public class RefsGameplayTreeCreator : SceneGameplayTreeCreator, IRefsTreeCreator
{
	public static bool DestroyStraitRefsOnDestroyGamplayRefs = true;

	private static ExternalsConfig _externalsConfig;

	public List<ScreenplayExternalVariable> _screenplayExternalVariables = new List<ScreenplayExternalVariable>();

	public static ExternalsConfig ExternalsConfig
	{
		get
		{
			if (_externalsConfig == null)
			{
				_externalsConfig = ExternalsConfig.LoadInstance() ?? new ExternalsConfig();
				if (_externalsConfig.idsToLocalize == null)
					_externalsConfig.idsToLocalize = new string[0];
			}
			return _externalsConfig;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		foreach (ScreenplayExternalVariable variable in _screenplayExternalVariables)
			variable.creator = this;
		InitElements();
	}

	/// <summary>
	/// Gives each element of the tree its externals (the ids that it reads, with their data from Externals.xml)
	/// and creates the standard external variables that it lacks, with their default values.
	/// </summary>
	public void InitElements()
	{
		foreach (Element_Base element in TreeUtils.GetChildComponents<Element_Base>(gameObject))
		{
			element.creator = this;
			element.Init();
			element.OnCreate();
		}
	}

	public void TryAddStandartExternal(Element_Base.External external, Element_Base element, bool onCreate)
	{
		if (external.externalVar != null || external.externalData == null)
			return;
		if (onCreate && !external.externalData.standart)
			return;

		string id = string.IsNullOrEmpty(external.externalData.xlsId) ? external.id : external.externalData.xlsId;
		ExternalVariable variable = TreeUtils.AddGameObjectWithComponent<ExternalVariable>("External_" + id, gameObject);
		variable.id = id;
		variable.value = external.externalData.defaultValue;
		external.externalVar = variable;
		external.visible = true;
	}

	public virtual List<IDummiesStorage> GetStorages()
	{
		return new List<IDummiesStorage>();
	}

	public virtual void SetGizmosVisible(bool filter)
	{
		if (ActionTree != null)
			ActionTree.SetVisible(filter);
		foreach (GameplayRef gameplayRef in TreeUtils.GetChildComponents<GameplayRef>(gameObject))
			gameplayRef.Visible = filter;
	}

	public string GetAllExternalsText(string prefix)
	{
		StringBuilder text = new StringBuilder();
		foreach (ExternalVariable variable in TreeUtils.GetChildComponents<ExternalVariable>(gameObject))
		{
			if (!string.IsNullOrEmpty(variable.id))
				text.Append(prefix).Append(variable.id).Append('=').Append(variable.value).Append(";\n");
		}
		return text.ToString();
	}
}
