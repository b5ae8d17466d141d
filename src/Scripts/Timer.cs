/*
 * Holds per-frame delta and time, refreshed by update from Unity's Time, unless a positive manual
 * delta from enableManual overrides the delta.
 */
using System;
using UnityEngine;

public static class Timer
{

	public static Single delta;

	public static Single time;

	private static Single manual;

	static Timer()
	{

		delta = 33.333332f;

		manual = 0.0f;
	}

	public static void update()
	{

		if (manual <= 0.0f)
		{

			delta = Time.deltaTime;
		}
		else
		{

			delta = manual;
		}

		time = Time.time;
	}

	public static void enableManual(float _delta)
	{

		manual = _delta;
		delta = _delta;
	}

	public static void disableManual()
	{

		delta = manual;
		manual = 0.0f;
	}
}
