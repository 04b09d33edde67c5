/*
 * Data-only component holding one object's transition tween settings, with no behaviour of its
 * own.
 */
using UnityEngine;
using Dragons.Definitions;

public class Transition : MonoBehaviour {
	public TransitionType TweenType;
	public string TransitionName;
	public float Distance;
	public float TweenTime;
	public float Delay;
	public Vector3 TargetPosition;
}
