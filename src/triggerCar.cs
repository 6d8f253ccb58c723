/*
 * When a Player-tagged collider enters, disables its own collider so it fires once, then calls
 * carController.CC.WrapperChange(true).
 */
using UnityEngine;

public class triggerCar : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            GetComponent<Collider>().enabled = false;
            carController.CC.WrapperChange(true);
        }
    }
}
