/*
 * Delays an animation clip: Play stores the clip, direction and start time on a component on the
 * animation's object, and Update starts the clip once that time has passed.
 */
using UnityEngine;

public class AnimationStarter : MonoBehaviour {

	Animation anim;
	string animClip;
	AnimationOrTween.Direction direction;
	float startTime;

	void Update()
	{
		if(!enabled)
		   return;

		if(startTime < Time.time)
		{
			// Disabling before playing makes each Play call start the clip only once.
			enabled = false;
			ActiveAnimation.Play(anim, animClip, direction);
		}
	}

	public static void Play(Animation anim, string animClip, AnimationOrTween.Direction direction, float delay)
	{
		AnimationStarter starter = anim.GetComponent<AnimationStarter>();

		if (starter == null) {
			starter = anim.gameObject.AddComponent<AnimationStarter>();
		}

		starter.anim = anim;
		starter.animClip = animClip;
		starter.direction = direction;
		starter.startTime = Time.time + delay;
		starter.enabled = true;
	}
}
