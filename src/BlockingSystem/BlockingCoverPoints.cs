/*
 * Serializable holder for a blocking's cover points, wrapped by Blocking.GetStorages.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BlockingCoverPoints
{
    public List<CoverPoint> CoverPoints = new List<CoverPoint>();
}
