using UnityEngine;
using UnityEngine.UI;
using System;

namespace LorbeDex
{
	public enum CamMode { Follow, Spiral }

	public enum Sound { SwToggle03 }

	public static class Timing
	{
		public static float dtime { get { return Time.deltaTime; } }
		public static float ctime { get { return Time.time; } }
	}

	public static class Math
	{
		public const float DegToRad = Mathf.Deg2Rad;
	}

	public static class LayerMasks
	{
		// Layer 9 holds the structures (walls, buildings) that the camera keeps above.
		public static int anyStructure = 1 << 9;
	}

	public static class SparkMaster
	{
		public static bool sparking = true;

		public static void setSparking(bool on)
		{
			sparking = on;
		}
	}

	public static class Save
	{
		[Serializable]
		public class SaveCam
		{
			public Pose tm;
		}
	}

	public static class CarActions
	{
		// Each is 1 on the frame the camera key is pressed, held or released.
		public class Item1
		{
			public int down, hold, up;
		}
	}

	//-----------------------------------------------------------------------------

	public class Sounds : MonoBehaviour
	{
		public AudioSource[] sources;
		private static Sounds o;

		private void Awake()
		{
			o = this;
		}
		public static void play(Sound s)
		{
			o.sources[(int)s].Play();
		}
	}

	//-----------------------------------------------------------------------------

	public class GuiText : MonoBehaviour
	{
		public enum Pos { Head }
		public Text[] texts;
		private float[] hideAt;
		private static GuiText o;

		private void Awake()
		{
			o = this;
			hideAt = new float[texts.Length];
		}
		public static void pop(Pos pos, float seconds, string text)
		{
			Text t = o.texts[(int)pos];
			t.text = text;
			t.gameObject.SetActive(true);
			o.hideAt[(int)pos] = Timing.ctime + seconds;
		}
		private void Update()
		{
			for (int i = 0; i < texts.Length; i++)
			{
				if (texts[i].gameObject.activeSelf && Timing.ctime >= hideAt[i]) texts[i].gameObject.SetActive(false);
			}
		}
	}
}
