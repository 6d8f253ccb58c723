/*
 * Cycles a three-lamp signal forever. The active lamp gets its C color and the others their A
 * color: 10 seconds red, 2 yellow, 10 green, 2 yellow, 24 seconds per cycle. side picks the start,
 * red for true and green for false, so two lights with opposite side values are red at different
 * times. The triggers warn when a Car-tagged collider enters from local negative z and leaves on
 * positive z while isRed is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class trafficLight : MonoBehaviour
{
    [Header("Renders")]
    public Renderer red;
    public Renderer yellow;
    public Renderer green;
    public Color redC;
    public Color redA;
    public Color yellowC;
    public Color yellowA;
    public Color greenC;
    public Color greenA;
    bool isRed;
    public bool side;
    private string type = string.Empty;

    void Start()
    {
        if (side)
        {
            StartCoroutine(SetLights());
        }
        else
        {
            StartCoroutine(SetLights2());
        }
    }

    IEnumerator SetLights()
    {
        while (true)
        {
            // isRed is true only during the 10-second red window. Both yellow phases leave it
            // false.
            isRed = true;
            green.material.color = greenA;
            yellow.material.color = yellowA;
            red.material.color = redC;
            yield return new WaitForSeconds(10);
            isRed = false;
            green.material.color = greenA;
            yellow.material.color = yellowC;
            red.material.color = redA;
            yield return new WaitForSeconds(2);
            green.material.color = greenC;
            yellow.material.color = yellowA;
            red.material.color = redA;
            yield return new WaitForSeconds(10);
            green.material.color = greenA;
            yellow.material.color = yellowC;
            red.material.color = redA;
            yield return new WaitForSeconds(2);
        }
    }

    /// <summary>
    /// The same cycle shifted by 12 seconds: red from 12 to 22 seconds, while a side-true light
    /// started together shows green.
    /// </summary>
    IEnumerator SetLights2()
    {
        while (true)
        {
            green.material.color = greenC;
            yellow.material.color = yellowA;
            red.material.color = redA;
            yield return new WaitForSeconds(10);
            green.material.color = greenA;
            yellow.material.color = yellowC;
            red.material.color = redA;
            yield return new WaitForSeconds(2);
            isRed = true;
            green.material.color = greenA;
            yellow.material.color = yellowA;
            red.material.color = redC;
            yield return new WaitForSeconds(10);
            isRed = false;
            green.material.color = greenA;
            yellow.material.color = yellowC;
            red.material.color = redA;
            yield return new WaitForSeconds(2);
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
                    // isRed is read at exit, so a car that entered on green and leaves during red
                    // still gets the warning.
                    if (isRed)
                    {
                        int ind = UnityEngine.Random.Range(0, 3);
                        msgControl.MC.WrapperPlayWarning(0);
                    }
                }
            }
        }
    }
}
