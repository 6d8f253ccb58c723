using UnityEngine;
using System;

namespace LorbeDex
{
	public class CarControl : MonoBehaviour
	{
		public CarMotion	motion	= new CarMotion();
		public CarWindows	window	= new CarWindows();
		public CarPoints	points	= new CarPoints();
		public CarSub		sub		= new CarSub();
		private Vector3		lastPos;

		private void Start()
		{
			lastPos = transform.position;
		}
		private void Update()
		{
			// Signed speed along the car's forward axis, from this frame's movement; negative when
			// reversing.
			Vector3 d = transform.position - lastPos;
			motion.fore.speed = Vector3.Dot(d, transform.forward) / Timing.dtime;
			lastPos = transform.position;
		}
	}

	//-----------------------------------------------------------------------------

	[Serializable]
	public class CarMotion
	{
		public Axis fore = new Axis();

		[Serializable]
		public class Axis
		{
			public float speed;
		}
	}

	//-----------------------------------------------------------------------------

	[Serializable]
	public class CarWindows
	{
		public Renderer left, right, front, back;
		// Holders of the two glass materials the camera picks from.
		public Renderer bright, normal;
	}

	//-----------------------------------------------------------------------------

	[Serializable]
	public class CarPoints
	{
		// Seat offsets in car axes for the cockpit views.
		public Vector3 lookFore1, lookFore2, lookBack, lookLeft, lookRight;
	}

	//-----------------------------------------------------------------------------

	[Serializable]
	public class CarSub
	{
		public AudioSource engine;

		public void SetEngine(bool on)
		{
			if (on) engine.Play();
			if (!on) engine.Stop();
		}
	}

	//-----------------------------------------------------------------------------

	public class GameCar : MonoBehaviour
	{
		public CarControl	cc;
		public ObjectInfo	oi;
	}

	public class ObjectInfo : MonoBehaviour
	{
		public float	radius;
		// y is the height the camera looks at.
		public Vector3	heights;
	}
}
