/*
 * Spawn request wrapping a new EnemySetting for an enemy ID, with count and blocking count
 * defaulting to one.
 */
using System.Xml.Serialization;

public class AISpawnCountRequest
{
	public EnemySetting spawnRequest;
	public int count;
	public int blockingCount;

	public AISpawnCountRequest(string enemyID)
	{
		spawnRequest = new EnemySetting();
		spawnRequest.EnemyID = enemyID;

		blockingCount = 1;
	}
}
