/*
 * Uses the stop sign's crossing check. A Car-tagged collider that enters from local negative z and
 * leaves on positive z less than three seconds later plays warning 1 through msgControl.MC.
 */
using UnityEngine;

public class yieldSign : MonoBehaviour
{
    string type = string.Empty;
    float StartTime, t;
    bool wait;

    void Update()
    {
        if (wait)
        {
            t = Time.time - StartTime;
        }
        else
        {
            StartTime = Time.time;
            t = 0;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Car")
        {
            if (transform.InverseTransformPoint(other.transform.position).z > 0)
            {
                type = "positive";
            }
            else
            {
                type = "negative";
                // Only negative-side entries start the timer. Update counts t from here until the
                // exit clears wait.
                wait = true;
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Car")
        {
            Vector3 localPos = transform.InverseTransformPoint(other.transform.position);
            if (type == "negative")
            {
                if (localPos.z > 0.0f)
                {
                    if (t < 3)
                    {
                        msgControl.MC.WrapperPlayWarning(1);
                    }
                }
                // Cleared on every exit that follows a negative-side entry, so the next car starts
                // a fresh timing.
                wait = false;
            }
        }
    }
}
