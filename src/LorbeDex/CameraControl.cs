/*
 * Drives the car-follow scene camera, its sky camera and the shake effect.
 * CameraControl.updateFrame runs each frame: CamScn.update undoes last frame's shake, moves the
 * camera in Follow or Spiral mode, then adds new shake, and the sky camera copies the resulting
 * rotation. CamWatch holds the current view (view1) and the applied view (view2), and sets the
 * offset, distance, speed and look-ahead from CamView.index. Every class reaches the scene camera
 * through the static CameraControl.o, so Awake must run before any of them. Key taps rotate the
 * view and holds switch the view group.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace LorbeDex
{
	[Serializable]
	public class CamScn
	{
			public Transform tm;
			public Camera	 cam;
			public bool		 viewAutoFlip;
			private float	 rotSpeed;
			private float	 rotAngle;
			[HideInInspector] public Transform	 homePos;
			[HideInInspector] public Transform	 menuPos;
			/// <summary>
			/// While positive, each update call decrements it and skips all camera motion for that
			/// call.
			/// </summary>
			[HideInInspector] public int		 freeze;
			public CamWatch		watch		= new CamWatch();
			public CamTarget	target		= new CamTarget();
			public CamShaker	shaker		= new CamShaker();

		/// <summary>
		/// Looks up child objects by name under the cameras root; a missing child leaves a null
		/// that the next line or a later move dereferences.
		/// </summary>
		public void init(Transform cameras)
        {
			tm		= cameras.Find("ScnCam");
			cam		= tm.GetComponent<Camera>();
            homePos	= cameras.Find("HomePos");
            menuPos = cameras.Find("MenuPos6");
			watch.init();
			shaker.init();
        }
        public void jumpMenuPos()
        {
			tm.position = menuPos.transform.position;
			tm.rotation = menuPos.transform.rotation;
        }
		/// <summary>
		/// Resets rotSpeed so outside views ease in their turn toward the new car. It reapplies
		/// view1 with apply 1 so the offsets are rebuilt from this car's radius and look points.
		/// </summary>
		public void setTarget(GameCar car)
		{
			Transform a = this.tm;
			Transform b = car.cc.transform;

			this.target.set(car);

			watch.setView(watch.view1, 1, false);
			rotSpeed = 0f;
			rotAngle = Vector3.Angle(a.forward, b.position - a.position);
		}
		/// <summary>
		/// Order matters: the first shaker call restores the pose stored before last frame's shake,
		/// so follow and spiral motion work from the unshaken pose. The second call stores that
		/// pose and adds the new shake on top. Follow uses the passed dt and spiral uses
		/// Time.deltaTime.
		/// </summary>
		public void update(float dt)
        {
			float dt2 = Time.deltaTime;

			if (freeze > 0) { freeze--; return; }
			if (shaker.lives > 0) { shaker.update(-1); }
			if (watch.mode == CamMode.Follow) { followSmooth(dt); }
			if (watch.mode == CamMode.Spiral) { spiralSmooth(dt2); }
			if (shaker.lives > 0) { shaker.update(dt2); }
        }
        /// <summary>
        /// Orbits the camera about the world Y axis through the car, at aspeed degrees per second.
        /// aspeed eases toward aspeed2, and the camera steps along its forward axis until its
        /// distance from the car settles at radius2.
        /// </summary>
        public void spiralSmooth(float dt)
        {
			Transform	 target	= this.target.cc.transform;

			Vector3	 p1		= this.tm.position - target.position;
			CamSpiral spiral = this.watch.spiral;
			Vector3	 p2		= Quaternion.Euler(0f, spiral.aspeed * dt, 0f) * p1;
			spiral.aspeed	= Mathf.SmoothStep(spiral.aspeed, spiral.aspeed2, 6f * dt);

			//update pos angle
			this.tm.position = target.position + p2;

			//update rot angle
			Vector3	p3 = this.tm.position;
			Vector3	p4 = turnToPos(false);
			Quaternion	 a	= Quaternion.LookRotation(p4 - p3);
			this.tm.rotation = Quaternion.Slerp(this.tm.rotation, a, 20f * dt);

			//update pos height
			float dh	= (p1.magnitude - spiral.radius2) * 1.25f * dt;
			this.tm.position += this.tm.forward * dh;
        }
        //-----------------------------------------------------------------

		public void followSmooth(float dt)
		{
			//get moveToPos
			Vector3 pos = this.tm.position;
			Vector3 moveTo = moveToPos();
			Vector3	turnTo = turnToPos(true);

			// Moves the camera along the line to moveTo by (len - distance) * dt * speed. Example:
			// len 5, distance 0, speed 3.2, dt 0.02 moves it 0.32. When len is less than distance
			// it backs away.
			float viewScale = dt * watch.speed;
			Vector3 d1 = moveTo - pos;
			Vector3 vm = d1.normalized;
			float len = d1.magnitude;
			bool viewInside = watch.viewInside();
			pos += vm * (len - watch.distance) * viewScale;
			// The camera stays at least 1 unit above the car and 0.5 above any structure found
			// within 4 units below.
			float minHeight = Mathf.Max(target.cc.transform.position.y + 1.0f,
										terrainHeight(pos) + 0.5f);
			pos.y = Mathf.Max(pos.y, minHeight);

			// Inside views snap straight to the seat point with no smoothing and no height clamp.
			if (viewInside) tm.position = moveTo;
			if (!viewInside) tm.position = pos;

			//rotate view direction: align to car toward pos
			if (viewInside) rotateInside();
			if (!viewInside) rotateOutside(pos, turnTo, dt);
		}
		/// <summary>
		/// Takes the car's rotation, then turns about local Y so the rear, left and right seat
		/// views face their way.
		/// </summary>
		private void rotateInside()
		{
			tm.rotation = target.cc.transform.rotation;
			if (watch.view1.index == CamView.InBack) tm.Rotate(0, 180, 0);
			if (watch.view1.index == CamView.InLeft) tm.Rotate(0, 270, 0);
			if (watch.view1.index == CamView.InRight) tm.Rotate(0, 90, 0);
		}
		/// <summary>
		/// rotSpeed rises 0.001 per call while the test passes, up to 0.05. Scaling by dt * 60
		/// makes the slerp factor equal rotSpeed at 60 frames per second.
		/// </summary>
		private void rotateOutside(Vector3 p1, Vector3 p3, float dt)
		{
			float alpha = Vector3.Angle(this.tm.forward, p3 - p1);
			if (alpha / this.rotAngle >= 0f) 
				this.rotSpeed = Mathf.Clamp(this.rotSpeed + 0.001f, 0f, 0.05f);
			Quaternion a = Quaternion.LookRotation(p3 - p1);
			this.tm.rotation = Quaternion.Slerp(tm.rotation, a, this.rotSpeed * dt * 60f);
		}
		/// <summary>
		/// Returns 0 when nothing on LayerMasks.anyStructure lies within 4 units below pos.
		/// </summary>
		private float terrainHeight(Vector3 pos)
		{
			Ray ray = new Ray(pos, Vector3.down);
			RaycastHit info = new RaycastHit();
			bool ok = Physics.Raycast(ray, out info, 4f, LayerMasks.anyStructure);
			if (ok) return info.point.y;
			return 0f;
	 	}
		/// <summary>
		/// The aim point is the car position raised by its heights.y. With useAhead it moves along
		/// the car's flattened heading by speed * ahead. Example: speed 20 with ahead 0.25 gives 5
		/// times the horizontal length of forward.
		/// </summary>
		private Vector3 turnToPos(bool useAhead)
		{
			Transform targetTF = target.cc.transform;
			Vector3 surface = targetTF.position + Vector3.up * target.oi.heights.y;
			if (!useAhead) { return surface; }
			Vector3 headDim = new Vector3(targetTF.forward.x, 0, targetTF.forward.z);
			float moveLen = target.cc.motion.fore.speed * watch.ahead;
			return surface + headDim * moveLen;
		}
		/// <summary>
		/// watch.offset is in car-local axes: x right, y up, z forward.
		/// </summary>
		private Vector3 moveToPos()
		{
			Transform targetTF = target.cc.transform;
			Vector3 o = watch.offset;
			return targetTF.position + targetTF.right * o.x + targetTF.up * o.y + targetTF.forward * o.z;
		}
	}

	//-----------------------------------------------------------------------------

	[Serializable]
	public class CamTarget
	{
		public CarControl	cc;
		public ObjectInfo	oi;
		public float		timeFore;
		public float		timeBack;
		public float		radius;

		public void set(GameCar car)
		{
			this.cc = car.cc;
			this.oi = car.oi;
			// One unit of margin beyond the car's own radius. setViewProfile builds its orbit
			// offsets from this.
			this.radius = car.oi.radius + 1f;
		}
		/// <summary>
		/// Driving forward for over 0.8 s calls restoreView every call. Reversing for over 0.4 s
		/// calls lookBackView, but only when viewAutoFlip is set. Each timer is zeroed while the
		/// other direction runs, and lookView zeroes both.
		/// </summary>
		public void updateSpeed()
		{
			float t = Timing.dtime;
			float s = this.cc.motion.fore.speed;
			if (s > 0f)
            {
				this.timeBack = 0f;
				this.timeFore = this.timeFore + t;
				const float onDrive = 0.8f;
				if (this.timeFore > onDrive) { CameraControl.o.scnCam.watch.restoreView(); }
			}
			if (CameraControl.o.scnCam.viewAutoFlip)
			{
				if (s < 0f)
				{
					this.timeFore = 0f;
					this.timeBack = this.timeBack + t;
					const float onReverse = 0.4f;
					if (this.timeBack > onReverse) { CameraControl.o.scnCam.watch.lookBackView(); }
				}
			}
		}
	}

	//-----------------------------------------------------------------------------

	[Serializable]
	public class CamShaker
	{
			public int lives;
			public List<Shock> shocks = new List<Shock>();
			private Vector3[]	 axes;
			private CamTransform transform = new CamTransform();

		public void init()
        {
			this.axes = new Vector3[] { Vector3.right, Vector3.up, Vector3.forward };
			this.shocks.Clear();
			this.lives = this.shocks.Count;
        }
		/// <summary>
		/// axisID picks from axes (0 right, 1 up, 2 forward), and dir flips the amplitude sign.
		/// variance is a percentage of random spread, with half of it applied to damping and phase.
		/// </summary>
		public void add(int axisID, int dir, float freq, float amp, float damp, float phase, float variance)
		{
			float f		= freq * vscale(variance);
			float a		= amp  * vscale(variance) * dir;
			float d		= damp  * vscale(variance * 0.5f);
			float p		= phase * vscale(variance * 0.5f);
			Vector3 v	= this.axes[axisID];
			add(f, a, d, p, v);
		}
		/// <summary>
		/// The int overload only undoes the stored pose when order is negative. The float overload
		/// stores the pose, then rotates.
		/// </summary>
		public void update(int order)
        {
			if (order < 0) this.transform.restore();
        }
		public void update(float dt)
        {
			this.transform.store();
			Vector3 q = Vector3.zero;
			for (int i=0; i<shocks.Count; i++)
            {
				Shock s = this.shocks[i];
				s.evaluate(dt);
				q = q + s.axis * s.val;
			}
			// The summed vector is used as Euler angles for a local rotation of the camera, which
			// is the same transform as tm.
			apply(CameraControl.o.scnCam.cam, q, dt);
			clean();
        }
		private void apply(Camera cam, Vector3 vector, float dt)
		{
			cam.transform.Rotate(vector);
		}
		private void add(float freq, float amp, float damp, float phase, Vector3 axis)
		{
			var s = new Shock();
			s.set(freq, amp, damp, phase, axis);
			this.shocks.Add(s);
			lives = shocks.Count;
		}
		/// <summary>
		/// Walks backward so RemoveAt does not shift entries still to be visited. Once the list
		/// empties, the stored pose is dropped.
		/// </summary>
		private void clean()
        {
			for (int i = this.shocks.Count-1; i >=0; i--)
			{
				if (this.shocks[i].idle) this.shocks.RemoveAt(i);
			}
			lives = shocks.Count;
			if (lives == 0) { this.transform.clear(); }
        }
		/// <summary>
		/// Example: variance 20 gives v 1.2, so the factor is random in [0.833, 1.2].
		/// </summary>
		private float vscale(float variance)
        {
			float v = 1f + variance * 0.01f;
			return UnityEngine.Random.Range(1f/v, 1f*v);
        }

		[Serializable]
		public class Shock
		{
			public float t;
			public float val;
			public float freq, amp;
			public float damp, phase;
			public Vector3 axis;
			public bool idle;
			public void reset()
			{
				set(0f, 0f, 0f, 0f, Vector3.zero);
			}
			public void set(float freq, float amp, float damp, float phase, Vector3 axis) 
			{
				t = 0f;
				this.freq = freq;
				this.amp = amp;
				this.damp = damp;
				this.phase = phase * Math.DegToRad;
				this.axis  = axis;
				this.idle  = false;
			}
			/// <summary>
			/// idle is judged from amp before this step's decay, so a shock is removed one update
			/// after its amplitude falls to 0.01. Amplitude eases toward 0 at a rate set by dt *
			/// damp.
			/// </summary>
			public void evaluate(float dt)
			{
				idle = Mathf.Abs(amp) <= 0.01f;
				val = Mathf.Sin(t * freq + phase) * amp;
				amp = Mathf.SmoothStep(amp, 0f, dt * damp);
				t  += dt;
			}
		}
		/// <summary>
		/// Pose snapshot. have keeps restore from reapplying a stale pose after clear or a previous
		/// restore.
		/// </summary>
		[Serializable]
		public class CamTransform
		{
			public bool have;
			public Vector3 pos;
			public Quaternion rot;

			public void init()
			{
				have = false;
				pos = Vector3.zero;
				rot = Quaternion.identity;
			}
			public void clear()
			{
				have = false;
			}
			public void store()
			{
				have = true;
				pos = CameraControl.o.scnCam.tm.position;
				rot = CameraControl.o.scnCam.tm.rotation;
			}
			public void restore()
			{
				if (have)
				{
					have = false;
					CameraControl.o.scnCam.tm.position = pos;
					CameraControl.o.scnCam.tm.rotation = rot;
				}
			}
		}
	}

	//-----------------------------------------------------------------------------

	[Serializable]
	public class CamSky
	{
		public Transform tm;
		public Camera cam;
		public Color bcolor;

		public void init(Transform cameras)
		{
			tm = cameras.Find("SkyCam");
			cam = tm.GetComponent<Camera>();
			bcolor = cam.backgroundColor;
		}
		/// <summary>
		/// Copies rotation only; the sky camera keeps its own position.
		/// </summary>
		public void alignTo(Transform transform)
		{
			tm.localRotation = transform.localRotation;
		}
	}

	//-----------------------------------------------------------------------------

	[Serializable]
	public class CamSpiral
	{
		/// <summary>
		/// Current orbit speed in degrees per second; spiralSmooth eases it toward aspeed2. radius2
		/// is the target distance from the car.
		/// </summary>
		public float	aspeed;
		public float	aspeed2;
		public float	radius2;
		/// <summary>
		/// Each construction overwrites the static o with the newest instance.
		/// </summary>
		public CamSpiral() { o = this; set(0f,0f,0f); }
		public void set(float aspeed, float aspeed2, float radius2)
		{
			this.aspeed		= aspeed;
			this.aspeed2	= aspeed2;
			this.radius2	= radius2;
		}
		public static CamSpiral o;
	}

	//-----------------------------------------------------------------------------

	[Serializable]
	public class CamWatch
	{
			/// <summary>
			/// view1 is the view now shown. view2 is the one chosen by the player, and restoreView
			/// returns to it.
			/// </summary>
			public CamView	view1;
			public CamView	view2;
			public CamView	viewInBack;
			public CamView	viewExFront1;
			public CamMode	mode;
			public Vector3	offset;
			public float	distance;
			public float	speed;
			public float	ahead;
			public CamSpiral spiral;

		public void init()
		{
			CamView.init();
			view1			= new CamView(1, 0);
			view2			= new CamView(1, 0);
			// Sphere 0 angle 2 gives index 2, InBack. Sphere 1 angle 5 gives index 15, ExFront1.
			viewInBack		= new CamView(0, 2);
			viewExFront1	= new CamView(1, 5);
			spiral			= new CamSpiral();
			this.mode		= CamMode.Follow;
		}
		/// <summary>
		/// Only acts when a look-back view has replaced the chosen one. Otherwise timers keep
		/// running and nothing changes.
		/// </summary>
		public void restoreView()
		{
			if (view1.index != view2.index) setView(view2, 1, true);
		}
		/// <summary>
		/// Switches with apply 0, so view2 still holds the view to return to.
		/// </summary>
		public void lookBackView()
		{
			bool v0 = viewInside();
			if ( v0 && view1.index != CamView.InBack)	{ setView(viewInBack, 0, true); }
			if (!v0 && view1.index != CamView.ExFront1)	{ setView(viewExFront1, 0, true); }
		}
		public void setView(CamView view, int apply, bool show)
		{
			lookView(view.sphere, view.angle, show);
			applyView(apply);
		}
		/// <summary>
		/// Also zeroes the target's drive timers, so auto-flip timing restarts after any view
		/// change.
		/// </summary>
		public void lookView(int iSphere, int iAngle, bool show)
		{
			setViewOne(iSphere, iAngle);
			setViewProfile();

			CameraControl.o.scnCam.target.timeFore = 0f;
			CameraControl.o.scnCam.target.timeBack = 0f;
			lookViewAdaptions();

			if (show)
            {
				GuiText.pop(GuiText.Pos.Head, 3f, "View " + this.view1.index + ")  " + viewCaption());
            }
		}
		/// <summary>
		/// Inside views swap all four car windows to the bright material and turn sparks off.
		/// </summary>
		private void lookViewAdaptions()
		{
			CarWindows o = CameraControl.o.scnCam.target.cc.window;
			Material mat = viewInside() ? o.bright.material : o.normal.material;
			o.left.material	 = mat;
			o.right.material = mat;
			o.front.material = mat;
			o.back.material	 = mat;
			SparkMaster.setSparking(!viewInside());
		}
		public string viewCaption()
		{
			return CamView.Caps[view1.index];
		}
		public bool viewInside()
		{
			return view1.sphere == 0;
		}
		public void jumpView()
		{
			Sounds.play(Sound.SwToggle03);
			view1.jump();
		}
		public void rotateView()
		{
			Sounds.play(Sound.SwToggle03);
			view1.rotate();
		}
		public void applyView(int apply)
		{
			if (apply > 0) { this.view2.set(view1.sphere, view1.angle); }
		}
		//-----------------------------------------------------------------------------

		private void setViewOne(int iSphere, int iAngle)
		{
			this.view1.set(iSphere, iAngle);
		}
		/// <summary>
		/// Picks offset, distance, speed and ahead from view1.index. Ring 1 orbits at the target
		/// radius and ring 2 two units farther out. The centre views use distance 2.4, and the
		/// other outside views use 0 with speed 3.2. Inside views take the car's seat look points,
		/// and followSmooth places those directly.
		/// </summary>
		private void setViewProfile()
		{
			CamTarget	 o			= CameraControl.o.scnCam.target;
			int			 index		= this.view1.index;
			float		 radius		= o.radius;
			float		 d1			= radius			+ 0.75f;
			float		 d2			= o.radius			+ 2.0f;
			float		 d3			= d2				+ 1.0f;
			float		 height		= 0.0f;
			float		 dist1		= 2.4f;
			float		 dist2		= 2.4f;
			float		 dist3		= 3.2f;
			Vector3 lookFore1	= o.cc.points.lookFore1;
			Vector3 lookFore2	= o.cc.points.lookFore2;
			Vector3 lookBack	= o.cc.points.lookBack;
			Vector3 lookLeft	= o.cc.points.lookLeft;
			Vector3 lookRight	= o.cc.points.lookRight;
			if (index == CamView.ExCenter1)		{ setvp( 0f,	0f,  0f,	dist1,		dist2,		1.00f); }
			if (index == CamView.ExRearLeft1)	{ setvp(-radius,0f, -radius,	height,		dist3,		1.00f); }
			if (index == CamView.ExRear1)		{ setvp( 0f,	0f, -radius,	height,		dist3,		1.00f); }
			if (index == CamView.ExRearRight1)	{ setvp( radius,0f, -radius,	height,		dist3,		1.00f); }
			if (index == CamView.ExRight1)		{ setvp( radius,0f,  0f,		height,		dist3,		0.50f); }
			if (index == CamView.ExFrontRight1)	{ setvp( radius,0f,  radius,	height,		dist3,		0.25f); }
			if (index == CamView.ExFront1)		{ setvp( 0f,	0f,  d1,		height,		dist3,		0.10f); }
			if (index == CamView.ExFrontLeft1)	{ setvp(-radius,0f,  radius,	height,		dist3,		0.25f); }
			if (index == CamView.ExLeft1)		{ setvp(-radius,0f,  0f,		height,		dist3,		0.50f); }

			if (index == CamView.ExCenter2)		{ setvp( 0f,	0f,  0f,		dist1,		dist2,		1.00f); }
			if (index == CamView.ExRearLeft2)	{ setvp(-d2,	0f, -d2,		height,		dist3,		1.00f); }
			if (index == CamView.ExRear2)		{ setvp( 0f,	0f, -d2,		height,		dist3,		1.00f); }
			if (index == CamView.ExRearRight2)	{ setvp( d2,	0f, -d2,		height,		dist3,		1.00f); }
			if (index == CamView.ExRight2)		{ setvp( d2,	0f,  0f,		height,		dist3,		0.50f); }
			if (index == CamView.ExFrontRight2)	{ setvp( d2,	0f,  d2,		height,		dist3,		0.25f); }
			if (index == CamView.ExFront2)		{ setvp( 0f,	0f,  d3,		height,		dist3,		0.10f); }
			if (index == CamView.ExFrontLeft2)	{ setvp( -d2,	0f,  d2,		height,		dist3,		0.25f); }
			if (index == CamView.ExLeft2)		{ setvp( -d2,	0f,  0f,		height,		dist3,		0.50f); }

			if (index == CamView.InFore1)		{ setvp(lookFore1.x, lookFore1.y, lookFore1.z,	0f, 0f, 0f); }
			if (index == CamView.InFore2)		{ setvp(lookFore2.x, lookFore2.y, lookFore2.z,	0f, 0f, 0f); }
			if (index == CamView.InBack)		{ setvp(lookBack.x,  lookBack.y,  lookBack.z,	0f, 0f, 0f); }
			if (index == CamView.InLeft)		{ setvp(lookLeft.x,  lookLeft.y,  lookLeft.z,	0f, 0f, 0f); }
			if (index == CamView.InRight)		{ setvp(lookRight.x, lookRight.y, lookRight.z,	0f, 0f, 0f); }
		}
		private void setvp(float ox, float oy, float oz, float dist, float speed, float ahead)
        {
			this.offset = new Vector3(ox, oy, oz);
			this.distance = dist;
			this.speed = speed;
			this.ahead = ahead;
		}
	}

	//-----------------------------------------------------------------------------

	public class CamView
	{
		public int sphere, angle, angle0, index;
		public static int	InFore1=0,   InFore2=1,   InBack=2,   InLeft=3,    InRight=4;
		public static int ExCenter1=10, ExRear1=11, ExRearRight1=12, ExRight1=13, ExFrontRight1=14, ExFront1=15, ExFrontLeft1=16, ExLeft1=17, ExRearLeft1=18;
		public static int ExCenter2=20, ExRear2=21, ExRearRight2=22, ExRight2=23, ExFrontRight2=24, ExFront2=25, ExFrontLeft2=26, ExLeft2=27, ExRearLeft2=28;
		public static string[]	Caps;

		public CamView(int iSphere, int iAngle)
        {
			set(iSphere, iAngle);
		}
		public static void init()
		{
			// Thirty slots so every index up to 28 can be used; gaps stay null.
			Caps = new string[30];
			Caps[InFore1]	 =	"Driver .Front";
			Caps[InFore2]	 =	"Driver .FrontHood";
			Caps[InBack]	 =	"Driver .Rear";
			Caps[InLeft]	 =	"Driver .Left";
			Caps[InRight]	 =	"Driver .Right";

			Caps[ExCenter1]	 =	"Drone1 .Center";
			Caps[ExRear1]	 =	"Drone1 .Rear";
			Caps[ExRearRight1] = "Drone1 .RearRight";
			Caps[ExRight1]   =	"Drone1 .Right";
			Caps[ExFrontRight1]= "Drone1 .FrontRight";
			Caps[ExFront1]   =	"Drone1 .Front";
			Caps[ExFrontLeft1]=	"Drone1 .FrontLeft";
			Caps[ExLeft1]	 =  "Drone1 .Left";
			Caps[ExRearLeft1]=	"Drone1 .RearLeft";

			Caps[ExCenter2]	 =	"Drone2 .Center";
			Caps[ExRear2]	 =	"Drone2 .Rear";
			Caps[ExRearRight2] = "Drone2 .RearRight";
			Caps[ExRight2]   =	"Drone2 .Right";
			Caps[ExFrontRight2]= "Drone2 .FrontRight";
			Caps[ExFront2]   =	"Drone2 .Front";
			Caps[ExFrontLeft2]=	"Drone2 .FrontLeft";
			Caps[ExLeft2]	 =  "Drone2 .Left";
			Caps[ExRearLeft2]=	"Drone2 .RearLeft";
		}
		//---

		public void set(int iSphere, int iAngle)
		{
			setSphere(iSphere, 0);
			setAngle(iAngle, 0);
			updateIndex();
		}
		public void jump()
		{
			setSphere(0, +1);
			updateIndex();
		}
		public void rotate()
		{
			setAngle(0, +1);
			updateIndex();
		}
		/// <summary>
		/// Returning to sphere 0 restores angle0, the last inside angle. Example: sphere 2 angle 3,
		/// then jump: (2 + 1) % 3 = 0 and angle becomes angle0.
		/// </summary>
		private void setSphere(int value, int delta)
        {
			int n = 3;
			this.sphere = (delta == 0) ? (value % n) : ((this.sphere + delta )% n);
			if (this.sphere == 0) { this.angle = this.angle0; 	}
		}
		/// <summary>
		/// The wrap count depends on the sphere already set, so set must call setSphere first.
		/// </summary>
		private void setAngle(int value, int delta)
        {
			int n = 0;
			if (this.sphere == 0) { n = 5; }
			if (this.sphere == 1) { n = 9; }
			if (this.sphere == 2) { n = 9; }
			this.angle = (delta == 0) ? (value % n) : ((this.angle + delta )% n);
			if (this.sphere == 0) { this.angle0 = this.angle; }
        }
		public void updateIndex()
        {
			this.index = this.sphere * 10 + this.angle;
        }
	}

	//-----------------------------------------------------------------------------

	public class CameraControl : MonoBehaviour
	{
		public Camera		 canCam;
		public CamScn		 scnCam = new CamScn();
		public CamSky		 skyCam = new CamSky();
		public CamKey		 key	= new CamKey();
		/// <summary>
		/// Sets the static used by every camera class; it must run before any of them call through
		/// CameraControl.o.
		/// </summary>
		private void Awake()
		{
			o = this;
		}
		public void init()
		{
			this.scnCam.init(this.transform);
			this.skyCam.init(this.transform);
			this.key.down.delta = 0.3f;
			this.key.hold.delta = 0.4f;
		}
        /// <summary>
        /// Starts on sphere 1 angle 0 (ExCenter1) and applies it, so view2 holds that view as well.
        /// </summary>
        public void start(GameCar car)
        {
			scnCam.setTarget(car);
			scnCam.watch.view1.set(1, 0);
			scnCam.watch.setView(scnCam.watch.view1, 1, false);
		}
		public void import(Save.SaveCam o)
        {
			this.scnCam.cam.transform.position = o.tm.position;
			this.scnCam.cam.transform.rotation = o.tm.rotation;
        }
		public void updateFrame()
        {
            float dt = Timing.dtime;

			this.scnCam.update(dt);
			this.skyCam.alignTo(this.scnCam.tm);
        }
		/// <summary>
		/// on 0 selects Follow. on 1 passes both tests, so Spiral wins. Spiral starts at zero speed
		/// and eases toward a random ±90 degrees per second around a radius 1.25 to 4 units beyond
		/// 1.5 times the car radius.
		/// </summary>
		public void setCamSpiral(int on, GameCar car)
        {
			float aspeed2 = UnityEngine.Random.Range(-90f, 90f);
			float radius2 = car.oi.radius * 1.5f + UnityEngine.Random.Range(1.25f, 4f);
			if (on <= 1) { this.scnCam.watch.mode = CamMode.Follow; }
			if (on >= 1) { this.scnCam.watch.mode = CamMode.Spiral; this.scnCam.watch.spiral.set(0f, aspeed2, radius2); }
		}
        public void setCanCamera(bool activ)
        {
			this.canCam.gameObject.SetActive(activ);
		}
		/// <summary>
		/// A release within key.down.delta (0.3 s) of the press rotates the view. A hold jumps to
		/// the next sphere once, on the frame its length first reaches key.hold.delta (0.4 s).
		/// Example: press at 10.0 and hold: the jump fires on the first frame at or after 10.4, and
		/// a release at 10.5 does not rotate.
		/// </summary>
		public void applyInputs(CarActions.Item1 keyV)
		{
			float tnow = Timing.ctime;

			if (keyV.down > 0)
			{
				this.key.down.t0 = tnow;
				this.key.hold.t0 = tnow;
			}
			if (keyV.hold > 0)
			{
				// Last frame's t1 was still under delta and this frame is at or past it, so the
				// jump fires only once per hold.
				if (this.key.hold.t1 - this.key.hold.t0 < this.key.hold.delta & tnow - this.key.hold.t0 >= this.key.hold.delta)
				{
					this.scnCam.watch.jumpView();
					this.scnCam.watch.setView(this.scnCam.watch.view1, 1, true);
				}
			}
			else
			{
				// Not holding keeps hold.t0 at the current time, so measuring starts fresh.
				this.key.hold.t0 = tnow;
			}
			if (keyV.up > 0 && tnow - this.key.down.t0 < this.key.down.delta)
			{
				this.scnCam.watch.rotateView();
				this.scnCam.watch.setView(this.scnCam.watch.view1, 1, true);
			}

			// The t1 values record this call's time for the next call's crossing test.
			this.key.down.t1 = tnow;
			this.key.hold.t1 = tnow;
		}

		public static CameraControl o;
	}

	//-----------------------------------------------------------------------------

	public class CamKey
	{
		public KeyTimer down = new KeyTimer();
		public KeyTimer hold = new KeyTimer();
		public class KeyTimer
		{
			public float delta, t0, t1;
		}
	}
}
