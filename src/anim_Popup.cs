/*
 * Each time the object is enabled, its scale pops from zero up to 120% of its authored scale and
 * then settles back.
 */
using UnityEngine;

/// <summary> 游戏面板弹出的放大和缩小的动画效果 </summary>
public class anim_Popup : MonoBehaviour 
{
	Transform tr;
	bool up = false;
	bool down = false;
	Vector3 goScale;

	void Awake()
	{
		tr = transform;
		// Awake runs before the first OnEnable, so this captures the authored scale before it is
		// zeroed.
		goScale = transform.localScale;
	}

	void OnEnable () 
	{
		transform.localScale = Vector3.zero;
		up = true;
	}

	void Update () 
	{
		if(up == true)
		{
			// With base scale 1, the rise of 1.2 at 9 per second takes about 0.13 s and the 0.2
			// fall at 2.5 per second takes 0.08 s. MoveTowards lands exactly on its target, so the
			// equality checks fire.
			transform.localScale = Vector3.MoveTowards(tr.localScale, goScale * 1.2f, Time.deltaTime * goScale.x * 9);
			if(transform.localScale == goScale * 1.2f)
			{
				up = false;
				down = true;
			}
		}

		if(down == true)
		{
			transform.localScale = Vector3.MoveTowards(tr.localScale, goScale, Time.deltaTime * goScale.x * 2.5f);
			// Stops once the scale is back at the panel's own base scale.
			if(transform.localScale == goScale)
			{
				down = false;
			}
		}
	}
}
