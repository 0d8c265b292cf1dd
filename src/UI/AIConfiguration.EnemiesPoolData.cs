using System.Collections.Generic;
using UnityEngine;

// The spawner nodes' side of the configuration, apart from the rest because it takes the nodes' special params.
public partial class AIConfiguration
{
    /// <summary>
    /// The enemies of a spawner node: built from squads, tanks or destructions, then marked by the node's special params.
    /// </summary>
    public class EnemiesPoolData
    {
        public List<EnemySetting> EnemySettings = new List<EnemySetting>();

        // Adds count enemies of the squad (Enemies.xml, current region first): its enemy ids in turn, or at random
        // while BlockingSpawnersController.LetRandom is on.
        public void AddPool(string squadId, int count)
        {
            List<EnemySetting> squad = Instance.GetSquad(squadId);
            if (squad.Count == 0)
            {
                Debug.LogWarning("AIConfiguration: no squad " + squadId);
                return;
            }
            for (int i = 0; i < count; i++)
            {
                EnemySetting setting = BlockingSpawnersController.LetRandom ? squad[Random.Range(0, squad.Count)] : squad[i % squad.Count];
                EnemySettings.Add(setting.Clone());
            }
        }

        public void AddEnemies(List<string> enemyIDs)
        {
            foreach (string enemyID in enemyIDs)
            {
                EnemySettings.Add(new EnemySetting { EnemyID = enemyID });
            }
        }

        public void AddPoolByTankInfo(List<TankInfo> tankInfos)
        {
            foreach (TankInfo info in tankInfos)
            {
                EnemySetting setting = new EnemySetting();
                setting.EnemyID = info.TankID;
                setting.EnemyAI = info.TankAI;
                setting.SpawnTimeout = info.SpawnTimeout;
                setting.AddSpawnTimeout = info.AddSpawnTimeout;
                setting.MaxSpeed = info.MaxSpeed;
                setting.VehicleSlotIDs = new List<string>(info.VehicleSlotIDs);
                EnemySettings.Add(setting);
            }
        }

        public void AddDestructions(List<string> destructionIDs)
        {
            AddEnemies(destructionIDs);
        }

        // The first targetCount enemies not marked yet (all of them when targetCount is 0) become the param's targets.
        public void ApplySpecialParams(List<SpecialParams> specialParams)
        {
            int next = 0;
            foreach (SpecialParams param in specialParams)
            {
                int count = param.targetCount > 0 ? param.targetCount : EnemySettings.Count - next;
                for (int i = 0; i < count && next < EnemySettings.Count; i++, next++)
                {
                    EnemySetting setting = EnemySettings[next];
                    setting.EnemyTargetType = param.targetType;
                    setting.EnemyTargetNameID = param.targetNameID;
                    setting.NeedKillToPart = param.partOfBodyWoundedType;
                }
            }
        }
    }
}
