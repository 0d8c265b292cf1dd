/*
 * Walks every blocking of a level to find, for each enemy ID, the highest number tallied within
 * any single blocking, then asks AIFactory to prefetch that many. Each blocking's enemies, and the
 * vehicle sitters their slots need, are tallied into one shared request list, and each blocking's
 * tallies are folded into a running maximum. As a coroutine it yields a frame per blocking and per
 * prefetch. When a log delegate is given it never yields and prefetches nothing; it only reports
 * the counts.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine;

public static class AIPrefetcher
{

    public static IEnumerator Prefetch( ILevelRoot level, Action<string> logDelegate )
    {
        List<AISpawnCountRequest> spawnCountRequests = new List<AISpawnCountRequest>();
        // Looks up the request by enemy ID: an ID seen for the first time gets a new request, and
        // otherwise its tally for the current blocking goes up by one.
        Action<string> addRequest = (string enemyID) =>
        {
            AISpawnCountRequest spawnCountRequest = spawnCountRequests.Find((AISpawnCountRequest c) => { return c.spawnRequest.EnemyID == enemyID; });
            if (spawnCountRequest == null)
            {
                spawnCountRequest = new AISpawnCountRequest(enemyID);
                spawnCountRequests.Add(spawnCountRequest);
            }
            else
            {
                spawnCountRequest.blockingCount++;
            }
        };

        //traverse all blockings
        for( int iB = 0; iB < level.Blockings.Length; iB++ )
        {
            // Tallies restart for each blocking, so count ends up as a peak per blocking and not a
            // level total. For an ID already listed, three entries in one blocking take
            // blockingCount from 0 to 1 to 2 to 3.
            spawnCountRequests.ForEach( (r) => { r.blockingCount = 0; } );
            List<EnemySetting> eSettings = level.Blockings[iB].CollectEnemies( iB );
            for( int iES = 0; iES < eSettings.Count; iES++)
            {
                {
                    addRequest( eSettings[ iES ].EnemyID );

                    //если требуются tank sitters
                        if( eSettings[ iES ].VehicleSlotIDs != null )
                        for( int iSlot = 0; iSlot < eSettings[ iES ].VehicleSlotIDs.Count; iSlot++ )
                        {
                            // A sitter must match both the current region and the slot's sitter
                            // ID; a slot with no match adds nothing.
                            EnemyVehicleSitter avs = Singleton<AIConfiguration>.Instance.EnemyVehicleSitters.items.Find( (s) => { return s.RegionID == RegionsHelper.GetCurrentRegion() && s.SitterID == eSettings[iES].VehicleSlotIDs[iSlot]; } );
                            if( avs != null )
							{
								addRequest( avs.EnemyID );
							}
                        }
                }
            }
            // Keeps the largest tally seen so far: tallies of 2, then 4, then 3 leave count at 4.
            spawnCountRequests.ForEach( (r) =>
                {
                    if( r.blockingCount > r.count )
                        r.count = r.blockingCount;
                } );

            // The walk is spread over frames only in the prefetching run.
            if( logDelegate == null )
                yield return null;
        }

        StringBuilder sb = new StringBuilder();
        for( int iSR = 0; iSR < spawnCountRequests.Count; iSR++ )
        {
            // In log mode the counts go into the summary as "count id, " pairs and AIFactory is
            // never called.
            if( logDelegate != null )
                sb.Append( string.Format( "{0} {1}, ", spawnCountRequests[ iSR ].count, spawnCountRequests[ iSR ].spawnRequest.EnemyID ) );
            else
            {
                AIFactory.PrefetchRequest(spawnCountRequests[iSR].spawnRequest.EnemyID, spawnCountRequests[iSR].count);
                yield return null;
            }
        }

        if( logDelegate != null )
            logDelegate( string.Format( "AIPrefetcher. Prefetch. {0} : {1}", level.LoadedMissionData.MissionName, sb.ToString()));

    }
}
