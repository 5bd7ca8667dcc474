/*
 * Draws a projectile's path with the attached LineRenderer every frame. It samples the height
 * formula at evenly spaced horizontal distances up to maxDistance and builds a point array from
 * the current velocity, angle and gravity.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class LaunchArcRenderer : MonoBehaviour
{
	private LineRenderer lr;

	public float velocity;
	public float angle;

	private float g; // force of gravity on the y axis
	private float radianAngle;

	public float maxDistance = 5f;

	[Range(2, 100)] public int resolution = 10;

	private void Awake()
	{
		lr = GetComponent<LineRenderer>();

		// Only gravity's size is kept here; the formula below subtracts it to bend the arc
		// downward.
		g = Mathf.Abs(Physics.gravity.y);
	}

	private void Update()
	{
		RenderArc();
	}

	private void RenderArc()
	{
		lr.SetVertexCount(resolution + 1);
		lr.SetPositions(CalculateArcArray());
	}

	private Vector3[] CalculateArcArray()
	{
		Vector3[] arcArray = new Vector3[resolution + 1];
		radianAngle = Mathf.Deg2Rad * angle;

		for (int i = 0; i <= resolution; i++)
		{
			// t runs from 0 to 1, so with resolution 10 and maxDistance 5 the 11 points sit at x =
			// 0, 0.5, ..., 5.
			float t = (float) i / (float) resolution;
			arcArray[i] = CalculateArcPoint(t, maxDistance);
		}

		return arcArray;
	}

	private Vector3 CalculateArcPoint(float t, float maxDistance)
	{
		float x = t * maxDistance;
		// Height y = x·tan θ − g·x² / (2v²·cos²θ). Velocity must be nonzero for the height to be
		// finite.
		float y = (float) (x * Mathf.Tan(radianAngle) - (g * x * x) /
		                   (2 * velocity * velocity * Mathf.Cos(radianAngle) * System.Math.Cos(radianAngle)));

		return new Vector3(x, y);
	}
}
