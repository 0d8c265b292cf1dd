/*
 * Shooting tuning for AI humans, loaded from an XML node. It holds an id, a sequence counter and
 * two optional groups. The first group covers shots and sequences per fire point loop, decision
 * waits and the chance of picking the player. The second covers minimum and maximum pauses before,
 * after and between shots. Load rebuilds a group from scratch only when its child element exists,
 * so an attribute missing from that element becomes 0 rather than the field's inline default.
 */
using System;
using System.Xml;
using UnityEngine;

[Serializable]
public class AIHumanShootingParameters
{
	[Serializable]
	public class FirepointLoopParameters
	{
		/// <summary>
		/// These inline defaults survive only when Load does not rebuild the group.
		/// </summary>
		public int MinShotsPerSequence = 3;

		public int MaxShotsPerSequence = 10;

		public int MinShootingSequences = 1;

		public float DecisionWaitIntervalMinSeconds = 2f;

		public float DecisionWaitIntervalMaxSeconds = 5f;

		public float ChoosePlayerAsTargetProbability = 0.3f;
	}

	[Serializable]
	public class ShootingPauseParameters
	{
		public float PreShootPauseMinSeconds;

		public float PreShootPauseMaxSeconds = 1f;

		public float PostShootPauseMinSeconds;

		public float PostShootPauseMaxSeconds = 1f;

		public float IntermediateShootPauseMinSeconds = 0.2f;

		public float IntermediateShootPauseMaxSeconds = 0.4f;

		public float IntermediateShootProbability = 0.2f;
	}

	public int ShootingSequencesCounter;

	public string Id = string.Empty;

	/// <summary>
	/// Left as it was when the XML has no FirepointLoopParameters element; the same holds for
	/// ShootingPausesParameters.
	/// </summary>
	public AIHumanShootingParameters.FirepointLoopParameters FirepointLoopParams;

	public AIHumanShootingParameters.ShootingPauseParameters ShootingPausesParameters;

	public void Load(XmlNode shootingParamsNode)
	{
		if (shootingParamsNode == null)
		{
			// A null node changes nothing, not even Id or the counter.
			return;
		}
		this.Id = XmlHelper.GetStringAttribute(shootingParamsNode, "id");
		// Every successful load starts the sequence count again from zero.
		this.ShootingSequencesCounter = 0;
		XmlNode xmlNode = shootingParamsNode.SelectSingleNode("FirepointLoopParameters");
		if (xmlNode != null)
		{
			this.FirepointLoopParams = new AIHumanShootingParameters.FirepointLoopParameters();
			this.FirepointLoopParams.MinShotsPerSequence = XmlHelper.GetIntAttribute(xmlNode, "MinShotsPerSequence", 0);
			this.FirepointLoopParams.MaxShotsPerSequence = XmlHelper.GetIntAttribute(xmlNode, "MaxShotsPerSequence", 0);
			this.FirepointLoopParams.MinShootingSequences = XmlHelper.GetIntAttribute(xmlNode, "MinShootingSequences", 0);
			this.FirepointLoopParams.DecisionWaitIntervalMinSeconds = XmlHelper.GetFloatAttribute(xmlNode, "DecisionWaitIntervalMinSeconds", 0f);
			this.FirepointLoopParams.DecisionWaitIntervalMaxSeconds = XmlHelper.GetFloatAttribute(xmlNode, "DecisionWaitIntervalMaxSeconds", 0f);
			this.FirepointLoopParams.ChoosePlayerAsTargetProbability = XmlHelper.GetFloatAttribute(xmlNode, "ChoosePlayerAsTargetProbability", 0f);
		}
		XmlNode xmlNode2 = shootingParamsNode.SelectSingleNode("ShootingPauseParameters");
		if (xmlNode2 != null)
		{
			this.ShootingPausesParameters = new AIHumanShootingParameters.ShootingPauseParameters();
			this.ShootingPausesParameters.PreShootPauseMinSeconds = XmlHelper.GetFloatAttribute(xmlNode2, "PreShootPauseMinSeconds", 0f);
			this.ShootingPausesParameters.PreShootPauseMaxSeconds = XmlHelper.GetFloatAttribute(xmlNode2, "PreShootPauseMaxSeconds", 0f);
			this.ShootingPausesParameters.PostShootPauseMinSeconds = XmlHelper.GetFloatAttribute(xmlNode2, "PostShootPauseMinSeconds", 0f);
			this.ShootingPausesParameters.PostShootPauseMaxSeconds = XmlHelper.GetFloatAttribute(xmlNode2, "PostShootPauseMaxSeconds", 0f);
			this.ShootingPausesParameters.IntermediateShootPauseMinSeconds = XmlHelper.GetFloatAttribute(xmlNode2, "IntermediateShootPauseMinSeconds", 0f);
			this.ShootingPausesParameters.IntermediateShootPauseMaxSeconds = XmlHelper.GetFloatAttribute(xmlNode2, "IntermediateShootPauseMaxSeconds", 0f);
			this.ShootingPausesParameters.IntermediateShootProbability = XmlHelper.GetFloatAttribute(xmlNode2, "IntermediateShootProbability", 0f);
		}
	}
}
