/*
 * Link between a GameplayRef owner and a target element. It keeps itself at their midpoint and
 * draws two line segments joined by a sphere. Repositioning happens inside OnDrawGizmos, so it
 * runs only while gizmos are drawn.
 */
using UnityEngine;

public class GameplayRefBind : GameplayElement
{
    public GameplayRef _ownerPoint;
    public GameplayElement _targetNode;                    //INode - is not MonoBehaviour and can't be editted in UnityEditor!
    [HideInInspector]
    public bool Visible = true;

    //------------------------------------------------------------------------------------------------
    public GameplayRef GetOwnerPoint() { return _ownerPoint; }
    public GameplayElement GetTargetNode() { return _targetNode; }

    //------------------------------------------------------------------------------------------------
    public void SetOwnerAndTarget(GameplayRef ownerPoint, GameplayElement targetNode)
    {
        _ownerPoint = ownerPoint;
        _targetNode = targetNode;
    }

    private void OnDrawGizmos()
    {
        if (!Visible)
            return;

        if (_ownerPoint != null && _targetNode != null)
        {
            // Unity's Vector3 equality is approximate, so the link moves only when an endpoint has
            // actually moved. Example: owner at (0,0,0) and target at (4,0,2) give a midpoint of
            // (2,0,1).
            if (transform.position != (_ownerPoint.transform.position + _targetNode.transform.position) / 2)
            {
                if(_ownerPoint.externalVariable)
                    TreeUtils.ConvertToComponent<IRefTarget>(_targetNode).ExternalRefMoved(_ownerPoint.externalVariable);

                transform.position = (_ownerPoint.transform.position + _targetNode.transform.position) / 2;
            }

            // External-variable links draw no lines here; their owner GameplayRef draws a square
            // marker instead.
            if(_ownerPoint.externalVariable)
                return;

            Gizmos.color = new Color(1, 0.4f, 0.4f);

            Gizmos.DrawLine(_ownerPoint.transform.position, transform.position);
            Gizmos.DrawLine(transform.position, _targetNode.transform.position);

            Gizmos.DrawSphere(transform.position, 0.3f * TreeVisuals.Instance.zoom);
        }
    }
} 
