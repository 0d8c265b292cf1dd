/// <summary>
/// Each frame, even in the editor, spaces the children evenly on a local XY circle of Radius at
/// depth Z, starting from shiftAngle degrees; four children at Radius 30 and angle 0 go to about
/// (30,0), (0,30), (-30,0) and (0,-30).
/// </summary>
[UnityEngine.ExecuteInEditMode]
public class HelpToAlign : UnityEngine.MonoBehaviour{public float shiftAngle;public float Z;public
HelpToAlign.AlignType Type;public float Radius=30;void Update(){if(Type==AlignType.CIRCLE)
{float angle=2*UnityEngine.Mathf.PI/transform.childCount;float phi=UnityEngine.Mathf.Deg2Rad*shiftAngle;for(int
i=0;i<transform.childCount;i++){UnityEngine.Transform child=transform.GetChild(i);child.localPosition=new
UnityEngine.Vector3(Radius*UnityEngine.Mathf.Cos(phi),Radius*UnityEngine.Mathf.Sin(phi),Z);phi+=angle;}}}public
enum AlignType{CIRCLE,};}
