/*
 * Serializable wrapper around a public array of coin GameObjects.
 */
using UnityEngine;

[System.Serializable]
public class Coins
{
	public GameObject[] coins;
}
