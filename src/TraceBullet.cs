/*
 * Each Update turns a transform toward a target by at most a fixed angle, taking the shorter way
 * round. RefreshTarget swaps the target, and a null target leaves the rotation unchanged.
 */
using UnityEngine;


public class TraceBullet
{
	public Transform transform;
	public GameObject target;
	// 子弹表现表示跟踪状态的最大数值。
	const float MAX_ROTATION = 270f;
	// 子弹表现表示跟踪每帧最大旋转值。
	float MAX_ROTATION_FRAME;

	// 计算子弹偏移中心位置值差
	float dx;
	float dy;
	float rotationZ;
	float originRotationZ;
	float addRotationZ;

	public TraceBullet (Transform trans, GameObject go)
	{
		transform = trans;
		target = go;
		// Spreads 270 degrees per second over the frames. With no target rate set (-1) it assumes
		// 60, which gives 4.5 degrees per frame.
		MAX_ROTATION_FRAME = MAX_ROTATION / (Application.targetFrameRate == -1 ? 60 : Application.targetFrameRate);
	}

	public void Update ()
	{
		if (target != null) {
			dx = target.transform.position.x - transform.position.x;
			dy = target.transform.position.y - transform.position.y;
			rotationZ = Mathf.Atan2 (dy, dx) * 180 / Mathf.PI;
			// Atan2 measures from +x, so subtracting 90 makes z = 0 point along +y.
			rotationZ -= 90f;
			rotationZ = MakeSureRightRotation (rotationZ);
			originRotationZ = MakeSureRightRotation (transform.eulerAngles.z);
			// Example: a target angle of 350 and a current angle of 10 give 340, which is wrapped
			// to -20 so the bullet turns 20 degrees instead of 340.
			addRotationZ = rotationZ - originRotationZ;
			// 加负数有时会突变，为了更平滑改为反方向增加。
			if (addRotationZ > 180) {    
				addRotationZ -= 360f;
			} else if (addRotationZ < -180) {
				addRotationZ += 360f;
			}
			addRotationZ = Mathf.Max (-MAX_ROTATION_FRAME, Mathf.Min (MAX_ROTATION_FRAME, addRotationZ));
			transform.eulerAngles = new Vector3 (0, 0, transform.eulerAngles.z + addRotationZ);
		}
	}

	public void RefreshTarget (GameObject go)
	{
		target = go;
	}

	float MakeSureRightRotation (float rotation)
	{
		rotation += 360f;
		rotation %= 360f;
		return rotation;
	}
}
