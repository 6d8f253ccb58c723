using UnityEngine;

public class triggerCoin : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" || other.tag == "Car")
        {
            // The coin hides itself, so it counts once until its group respawns.
            gameObject.SetActive(false);
            carController.CC.totalCoins++;
            carController.CC.WrapperCheckCoins();
        }
    }
}
