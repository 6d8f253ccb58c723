using UnityEngine;

/// <summary>
/// One roulette question. option is the index of the right answer; ansAud holds one clip per
/// answer, at the same index as answers.
/// </summary>
[System.Serializable]
public class Quest
{
	public string question;
	public string[] answers;
	public AudioSource questAud;
	public AudioSource[] ansAud;
	public int option;
}
