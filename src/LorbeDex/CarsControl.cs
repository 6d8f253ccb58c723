using UnityEngine;
using System.Collections.Generic;

namespace LorbeDex
{
	/// <summary>
	/// The drivable cars in order. It starts the car camera on the first car, feeds it the camera
	/// key and the car's speed every frame, and places the coins.
	/// </summary>
	public class CarsControl : MonoBehaviour
	{
		public GameCar[]	cars;
		public GameObject	coin;
		private int			current;
		private int			spawned;
		private CarActions.Item1 camKey = new CarActions.Item1();
		private Dictionary<Transform, GameObject[]> rows = new Dictionary<Transform, GameObject[]>();

		private void Start()
		{
			CameraControl.o.init();
			CameraControl.o.start(cars[current]);
		}
		public void ChangeCar(int step)
		{
			// 0 keeps the current car and 1 moves to the next, wrapping after the last.
			current = (current + step) % cars.Length;
			CameraControl.o.start(cars[current]);
		}
		private void Update()
		{
			camKey.down	= Input.GetKeyDown("c") ? 1 : 0;
			camKey.hold	= Input.GetKey("c") ? 1 : 0;
			camKey.up	= Input.GetKeyUp("c") ? 1 : 0;
			CameraControl.o.applyInputs(camKey);
			CameraControl.o.scnCam.target.updateSpeed();
		}
		private void LateUpdate()
		{
			CameraControl.o.updateFrame();
		}
		public void SpawnCoins(Transform pos)
		{
			// The first call for a position places a row of five along its forward axis, named
			// c001, c002... in spawn order; later calls bring the same five back.
			GameObject[] row;
			if (!rows.TryGetValue(pos, out row))
			{
				row = new GameObject[5];
				for (int i = 0; i < row.Length; i++)
				{
					row[i] = Instantiate(coin, pos.position + pos.forward * (2f * i), pos.rotation);
					spawned++;
					row[i].name = "c" + spawned.ToString("000");
				}
				rows[pos] = row;
			}
			foreach (GameObject c in row) { c.SetActive(true); }
		}
	}
}
