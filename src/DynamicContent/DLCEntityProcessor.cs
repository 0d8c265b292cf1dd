/*
 * Turns a table of DLC entities, each listing its own packs and direct dependency ids, into a new
 * table in which every entity also carries all packs and dependencies reachable through its
 * dependency chain. The public Flatten builds a new entity per key and copies its lists into it.
 * It then runs one recursive walk per entity over the new table, merging the lists of every
 * reached entity into the starting one.
 */
using System.Collections.Generic;

namespace DynamicContent
{
	public sealed class DLCEntityProcessor
	{
		private IDictionary<string, DLCEntity> _table;

        public DLCEntityProcessor(IDictionary<string, DLCEntity> table)
        {
            if (table == null)
            {
                throw new System.ArgumentNullException("Table");
            }
            _table = table;
        }

        public IDictionary<string, DLCEntity> Flatten()
        {
            Dictionary<string, DLCEntity> resultTable = new Dictionary<string, DLCEntity>();
            foreach (KeyValuePair<string, DLCEntity> origItem in _table)
            {
                // Keys come from a dictionary, so Add never meets a duplicate here.
                resultTable.Add(origItem.Key, new DLCEntity(origItem.Key));
                DLCEntity resultEntity = resultTable[origItem.Key];
                foreach(string pack in origItem.Value.packs)
                {
                    resultEntity.packs.Add(pack);
                }
				foreach (string dependencyId in origItem.Value.dependencies)
				{
                    resultEntity.dependencies.Add(dependencyId);
				}
            }

            foreach(KeyValuePair<string, DLCEntity> resultItem in resultTable)
            {
                Flatten(resultTable, resultItem.Value, resultItem.Value, new List<string>());                
            }

            return resultTable;
        }

        /// <summary>
        /// processedEntities is fresh for each top-level walk and stops cycles, since each id is
        /// visited at most once. On the first call target and dependent are the same entity, so
        /// only its direct dependencies are queued. Later calls append the dependent's packs and
        /// dependencies not yet on the target and queue only the newly added ids. Example: A
        /// depends on B, B depends on C, and C has pack p; walking A visits B, adds C to A's
        /// dependencies, visits C and adds p to A.
        /// </summary>
        void Flatten(IDictionary<string, DLCEntity> table, DLCEntity targetEntity, DLCEntity dependentEntity, List<string> processedEntities)
        {
            if (processedEntities.Contains(dependentEntity.id))
                return;
            processedEntities.Add(dependentEntity.id);
            List<string> dependentEntities = new List<string>();
            if (targetEntity == dependentEntity)
            {
                //processing self
                foreach (string dependencyId in dependentEntity.dependencies)
                    dependentEntities.Add(dependencyId);
            }
            else
            {
                foreach (string pack in dependentEntity.packs)
                {
                    if (!targetEntity.packs.Contains(pack))
                        targetEntity.packs.Add(pack);
                }

                foreach (string dependencyId in dependentEntity.dependencies)
                {
                    if (!targetEntity.dependencies.Contains(dependencyId))
                    {
                        targetEntity.dependencies.Add(dependencyId);
                        dependentEntities.Add(dependencyId);
                    }
                }
			}
            DLCEntity outValue;
			foreach(string dependentEntityId in dependentEntities)
            {
                // An id missing from the table stays in the dependency list but is not walked.
                if(table.TryGetValue(dependentEntityId, out outValue))
                {
                    Flatten(table, targetEntity, outValue, processedEntities);
                }                
            }      
		}
	}
}
