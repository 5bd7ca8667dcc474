/*
 * Polls a tracked transform every 0.2 seconds. It invokes an event on each poll where that
 * transform lies inside a box running from this object's position to position plus local scale on
 * each axis.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CustomBoxCollider : MonoBehaviour
{
	public Transform objectToCheck;

	public UnityEvent eventToCall;

	private float checkInterval = 0.2f;

	private void Awake()
	{
		StartCoroutine(CheckCollision());
	}

	private IEnumerator CheckCollision()
	{
		if (CheckBetween(objectToCheck.position.x, transform.position.x, transform.position.x + transform.localScale.x))
		{
			if (CheckBetween(objectToCheck.position.y, transform.position.y, transform.position.y + transform.localScale.y))
			{
				if (CheckBetween(objectToCheck.position.z, transform.position.z, transform.position.z + transform.localScale.z))
				{
					eventToCall.Invoke();
				}
			}
		}

		yield return new WaitForSeconds(checkInterval);
		// Each pass starts a fresh coroutine after the wait instead of looping inside this one.
		StartCoroutine(CheckCollision());
	}

	bool CheckBetween(float val, float min, float max)
	{
		// Both bounds are exclusive, so a point exactly on a face counts as outside. A negative
		// scale makes max smaller than min, which never matches.
		if (val > min)
		{
			if (val < max)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}
	}
}
