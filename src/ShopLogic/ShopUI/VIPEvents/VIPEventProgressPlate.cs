/*
 * A marker on the VIP event progress bar. It shows one goal number, reports its label's text width
 * for layout, moves along x and can show or hide its tick. Awake must have found the label before
 * Init writes the goal.
 */
using UnityEngine;

public class VIPEventProgressPlate :
    MonoBehaviour
{
    int _goal;
    UILabel _goalLabel;
    GameObject _goalStick;

    public int goal
    {
        get
        {
            return _goal;
        }
    }

    public float width
    {
        get
        {
            return UIUtil.GetTextSize(_goalLabel).x;
        }
    }

    public float position
    {
        get
        {
            return transform.localPosition.x;
        }
        set
        {
            // Setting position also resets y and z to zero.
            transform.localPosition = value * Vector3.right;
        }
    }

    public bool stickState
    {
        set
        {
            _goalStick.SetActive(value);
        }
    }

    public void Init(int goal)
    {
        _goal = goal;
        _goalLabel.text = goal.ToString();
    }

    protected virtual void Awake()
    {
        _goalLabel = Util.FindComponentInChilds<UILabel>(transform, "Label");
        _goalStick = transform.Find("Stick").gameObject;
    }
}
