/*
 * Holds the patrol, escape, vantage and fire points of one blocking area and answers questions
 * about them. It finds vantage points by id or by distance, and measures NavMesh paths from a
 * position to patrol points, fire points or escape points. Each reachable path is wrapped in an
 * AIHumanDummyPath with its length and its distance from the vantage points.
 * CalculateShootingFirepoints fills every fire point with its opposing fire points and nearby
 * covers, using straight-line distances only. A visitor table keyed by exact positions records
 * which units occupy a point, so callers can check whether it is free.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Permissions;
using UnityEngine;

[Serializable]
public class BlockingPointsController {
	/// <summary>
	/// Dictionary lookup uses Vector3.Equals, so only a position with identical components finds an
	/// existing entry.
	/// </summary>
	private Dictionary<Vector3, List<AIBehaviour>> _pointsVizitors = new Dictionary<Vector3, List<AIBehaviour>>();

	public List<AIHumanPatrolPoint> _patrolPoints = new List<AIHumanPatrolPoint>();

	public List<AIHumanEscapePoint> _escapePoints = new List<AIHumanEscapePoint>();

	public List<VantagePoint> _vantagePoints = new List<VantagePoint>();

	public List<AIHumanFirePoint_Base> _allFPs = new List<AIHumanFirePoint_Base>();

	public List<AIHumanPatrolPoint> PatrolPoints {
		get { return _patrolPoints; }
		}

	public List<AIHumanEscapePoint> EscapePoints {
		get { return _escapePoints; }
		}

	public List<VantagePoint> VantagePoints {
		get { return _vantagePoints; }
		}

	public List<AIHumanFirePoint_Base> FirePoints {
		get { return _allFPs; }
		}

	public bool HasVantagePoints() {
		return VantagePoints != null && VantagePoints.Count > 0;
		}

	public VantagePoint GetVantagePointByIdx( int id ) {
		if ( VantagePoints != null ) {
			foreach ( var vantagePoint in VantagePoints ) {
				if ( vantagePoint.id == id ) {
					return vantagePoint;
					}
				}
			}
		return null;
		}

	public VantagePoint GetNearestVantagePoint( Vector3 pos ) {
		VantagePoint	result		= null;
		if ( VantagePoints != null ) {
			// Compares squared distances to avoid square roots; returns null when there are no
			// vantage points.
			float		minSqrDst	= float.PositiveInfinity;
			foreach ( var vantagePoint in VantagePoints ) {
				float sqrDst = ( pos - vantagePoint.transform.position ).sqrMagnitude;
				if ( sqrDst < minSqrDst ) {
					minSqrDst	= sqrDst;
					result		= vantagePoint;
					}
				}
			}
		return result;
		}

	public void CreateTurrets() {
		foreach ( var vantagePoint in VantagePoints ) {
			// Vantage points without a stationaryGunWhiteBox keep their current
			// PlacedStationaryGun.
			if ( vantagePoint.stationaryGunWhiteBox != null ) {
				vantagePoint.PlacedStationaryGun = vantagePoint.stationaryGunWhiteBox.CreateTurret();
				}
			}
		}

	public void CalculateShootingFirepoints() {
		int startNumber = 0;
		foreach ( AIHumanFirePoint_Base firePoint in FirePoints ) {
			AIHumanFirePoint_Base fp = firePoint;
			if ( ! fp.IsVehiclePoint() ) {
				// Non-vehicle points get a running suffix; for example three points named "FP"
				// become "FP0", "FP1" and "FP2".
				fp.name += startNumber++;
				}
			fp.ShootingAvailableFirepoints	= CalculateShootingAvailableFirepoints( fp.transform.position, fp.Ally );
			// Covers closer than 1.5 units to the fire point are kept as its nearby covers.
			fp.NearCovers					= LevelRoot.Instance.CoversController.Covers.FindAll( dc => Vector3.Distance( dc.transform.position, fp.transform.position ) < 1.5f );
			}
		}

	public static List<Vector3> CalculateMostFreePatrolPoints( int pathLength, AIHumanPatrolPoint[] patrolPoints ) {
		List<AIHumanPatrolPoint> possible = new List<AIHumanPatrolPoint>( patrolPoints );
		List<Vector3> result = new List<Vector3>();
		// Picks random points until it has min(point count, pathLength) distinct positions; for
		// example, 5 points and pathLength 3 give 3 random, distinct positions.
		while (result.Count < Mathf.Min(possible.Count, pathLength)) {
			AIHumanPatrolPoint patrol = possible[ UnityEngine.Random.Range( 0, possible.Count ) ];
			if ( !result.Contains( patrol.transform.position ) ) {
				result.Add( patrol.transform.position );
				}
			}
		return result;
		}

	public List<AIHumanDummyPath> CalculateReachablePatrolpoints( Vector3 point ) {
		List<AIHumanPatrolPoint>	allPatrols		= new List<AIHumanPatrolPoint>( PatrolPoints );
		List<DesignDummy>			allDesignPatrols= allPatrols.ConvertAll<DesignDummy>( x => x );
		return CalculateReachableDummies( point, allDesignPatrols, VantagePoints, 0f );
		}

	public List<AIHumanDummyPath> CalculateReachableFirepoints( Vector3 point, bool ally ) {
		List<AIHumanFirePoint_Base>	allFirepoints			= new List<AIHumanFirePoint_Base>( FirePoints );
		// Keeps only fire points on the same side as the caller.
		allFirepoints.RemoveAll( x => x.Ally != ally );
		List<DesignDummy>			allDesignFirepoints		= allFirepoints.ConvertAll<DesignDummy>( x => x );
		List<AIHumanDummyPath>		result					= CalculateReachableDummies( point, allDesignFirepoints, VantagePoints, 0f );
		if ( ally ) {
			// For allies, paths whose closest approach to a vantage point is under 3 units are
			// dropped.
			result.RemoveAll( x => x.MinDepthFromVP < 3f );
			}
		return result;
		}

	public static List<AIHumanDummyPath> CalculateReachableDummies( Vector3 point, List<DesignDummy> dummies, List<VantagePoint> vantagePoints, float endingSqrRadius ) {
		List<AIHumanDummyPath>	result					= new List<AIHumanDummyPath>();
		foreach ( var firepoint in dummies ) {
			AIHumanDummyPath calculatedPath = CalculateReachableDummy( point, firepoint, vantagePoints, endingSqrRadius );
			if (calculatedPath != null)
				result.Add( calculatedPath );
			}
		return result;
		}

	public static AIHumanDummyPath CalculateReachableDummy( Vector3 point, DesignDummy dDummy, List<VantagePoint> vantagePoints, float endingSqrRadius ) {
		NavMeshPath navMeshPath = new NavMeshPath();
		// Only complete NavMesh paths count; partial or failed paths return null.
		if ( NavMesh.CalculatePath( point, dDummy.transform.position, 65535, navMeshPath ) && navMeshPath.status == NavMeshPathStatus.PathComplete ) {
			// A radius of zero or less skips the end check; otherwise, for example, 0.25 requires
			// the last corner's Util.ZeroY offset from the dummy to be shorter than 0.5 units.
			if ( endingSqrRadius <= 0 || Util.ZeroY( navMeshPath.corners[ navMeshPath.corners.Length - 1 ] - dDummy.transform.position ).sqrMagnitude < endingSqrRadius ) {
				AIHumanDummyPath calculatedPath	= new AIHumanDummyPath();
				calculatedPath.dummy			= dDummy;
				calculatedPath.Path				= navMeshPath;

				if ( vantagePoints != null ) {
					Vector3[] vpPoints = new Vector3[vantagePoints.Count];
					for ( int i = 0; i < vantagePoints.Count; i++ ) {
						vpPoints[ i ] = vantagePoints[ i ].transform.position;
						}
					// TrajectoryUtils returns squared distances, so each depth is square-rooted
					// into plain units.
					calculatedPath.MinDepthFromVP	= Mathf.Sqrt( TrajectoryUtils.PointsSet2CurveSqrDistance( vpPoints, calculatedPath.Path.corners, ref calculatedPath.PointClosestToVP ) );

					Vector3 p = Vector3.zero;
					calculatedPath.StartDepthFromVP	= Mathf.Sqrt( TrajectoryUtils.Point2CurveSqrDistance( point, vpPoints, ref p ) );
					calculatedPath.EndDepthFromVP		= Mathf.Sqrt( TrajectoryUtils.Point2CurveSqrDistance( dDummy.transform.position, vpPoints, ref p ) );
					} else {
					calculatedPath.MinDepthFromVP = 0;
					calculatedPath.StartDepthFromVP = 0;
					calculatedPath.EndDepthFromVP = 0;
					// Without vantage points every depth is 0 and the closest point defaults to
					// the path start.
					calculatedPath.PointClosestToVP = calculatedPath.Path.corners[0];
					}
				calculatedPath.PathLength		= Utils.CurveLength( calculatedPath.Path.corners );
				calculatedPath.Distance			= Vector3.Distance( point, dDummy.transform.position );
				return calculatedPath;
				}
			}
		return null;
		}

	public List<AIHumanEscapePoint> GetAvailableEscapepoints( Vector3 point, float endingSqrRadius ) {
		List<AIHumanEscapePoint> result = new List<AIHumanEscapePoint>();
		// One NavMeshPath object is reused for each escape point.
		var navMeshPath = new NavMeshPath();
		foreach ( var ep in EscapePoints ) {
			if ( NavMesh.CalculatePath( point, ep.transform.position, 65535, navMeshPath ) && navMeshPath.status == NavMeshPathStatus.PathComplete ) {
				if ( endingSqrRadius > 0 ) {
					if ( !( Util.ZeroY( navMeshPath.corners[ navMeshPath.corners.Length - 1 ] - ep.transform.position ).sqrMagnitude < endingSqrRadius ) ) {
						continue;
						}
					}
				result.Add( ep );
				}
			}

		return result;
		}

	public List<AIHumanDummyPath> CalculateShootingAvailableFirepoints( Vector3 point, bool ally ) {
		List<AIHumanDummyPath>		result					= new List<AIHumanDummyPath>();
		foreach ( var firepoint in FirePoints ) {
			// Only fire points of the opposite side are taken as shooting candidates.
			if ( firepoint.Ally == ally ) {
				continue;
				}
			Vector3 tempPoint = point;
			tempPoint.y += 1.3f;
			Vector3 candidatePoint = firepoint.transform.position;
			candidatePoint.y += 1.3f;
			float distance = Vector3.Distance( tempPoint, candidatePoint );
			AIHumanDummyPath calculatedPath	= new AIHumanDummyPath();
			calculatedPath.dummy			= firepoint;
			// No NavMesh query is made: the path is null and only the straight-line distance is
			// filled in.
			calculatedPath.Path				= null;
			calculatedPath.MinDepthFromVP	= 0;
			calculatedPath.StartDepthFromVP	= 0;
			calculatedPath.EndDepthFromVP	= 0;
			calculatedPath.PathLength		= 0;
			calculatedPath.Distance			= distance;
			result.Add( calculatedPath );
			}
		return result;
		}

	public VantagePoint GeneralVantagePoint {
		get {
			if ( VantagePoints == null || VantagePoints.Count == 0 ) {
				return null;
				}
			foreach ( var vp in VantagePoints ) {
				// The first arrivable vantage point wins.
				if ( vp.ArrivableVantagePoint ) {
					return vp;
					}
				}
			// Otherwise it uses the point whose id equals half the count, for example id 2 of 5,
			// and falls back to the first point.
			int id = VantagePoints.Count / 2;
			if ( VantagePoints != null ) {
				foreach ( var vp in VantagePoints ) {
					if ( vp.id == id ) {
						return vp;
						}
					}
				}
			return VantagePoints[0];
			}
		}

	public void AddFirePoint( AIHumanFirePoint_Base firePoint ) {
		if ( firePoint == null ) {
			return;
			}
		_allFPs.Add( firePoint );
		}

	public void RemoveFirePoint( AIHumanFirePoint_Base firePoint ) {
		if ( firePoint == null ) {
			return;
			}
		// The fire point drops its reachable links before it leaves the list.
		firePoint.RemoveReachableFirePoint();
		_allFPs.Remove( firePoint );
		}

	public void AddVisitorPoint( Vector3 point, AIBehaviour visitor ) {
		if ( !_pointsVizitors.ContainsKey( point ) ) {
			// Registers the position even when the visitor is null.
			_pointsVizitors.Add( point, new List<AIBehaviour>() );
			}
		if ( visitor != null ) {
			_pointsVizitors[ point ].Add( visitor );
			}
		}

	public void RemoveVisitorPoint( Vector3 point, AIBehaviour visitor ) {
		if ( _pointsVizitors.ContainsKey( point ) ) {
			_pointsVizitors[ point ].Remove( visitor );
			}
		}

	public bool IsVisitorPointFree( Vector3 point ) {
		// A point is free when it has no entry or its visitor list is empty.
		return _pointsVizitors.Count == 0 || !_pointsVizitors.ContainsKey( point ) || _pointsVizitors[ point ].Count == 0;
		}
	}
