/*
 * Spins a UI wheel to a randomly picked slot. WrapperSpinTheWheel chooses an index and a total
 * angle, and SpinTheWheel animates the turn along a randomly chosen curve, then calls
 * rouletteController.RC once the wheel lands. The spinning flag blocks a new spin while one is
 * running, and the static SW lets other scripts reach this instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpinWheel : MonoBehaviour
{
    public static SpinWheel SW;
    public List<int> prize;
    public List<AnimationCurve> animationCurves;
    [HideInInspector]
    public bool spinning;
    private float anglePerItem;
    private float randomTime;
    private int itemNumber;
    public RectTransform roulette;

    void Awake()
    {
        SW = this;
    }

    void Start()
    {
        spinning = false;
        // This is integer division. Eight prizes give 45 degrees per slot, and an empty list
        // throws here.
        anglePerItem = 360 / prize.Count;
    }

    public void ResetR()
    {
        roulette.localEulerAngles = Vector3.zero;
    }

    public void WrapperSpinTheWheel(int t)
    {
        if (!spinning)
        {
            rouletteController.RC.StopEffects();
            rouletteController.RC.SetNeedle(true);
            randomTime = 1.5f;
            // Draws again until the index is not 2, 3, 5 or 6. Index 0 is never excluded, so a
            // valid pick always exists.
            itemNumber = Random.Range(0, prize.Count);
            while (itemNumber == 3 || itemNumber == 2 || itemNumber == 6 || itemNumber == 5)
            {
                itemNumber = Random.Range(0, prize.Count);
            }
            // Example with 8 prizes and index 4: 540 + 180, plus 1080 below, gives 1800 degrees
            // over 7.5 seconds.
            float maxAngle = 360 * randomTime + (itemNumber * anglePerItem);
            maxAngle += 1080;
            StartCoroutine(SpinTheWheel(5 * randomTime, maxAngle));
            print(itemNumber);
        }
    }

    IEnumerator SpinTheWheel(float time, float maxAngle)
    {
        spinning = true;
        float timer = 0.0f;
        float startAngle = -roulette.eulerAngles.z;
        // The start angle is taken out here and added back when rotating, so the final z is minus
        // the requested angle wherever the last spin stopped.
        maxAngle = maxAngle - startAngle;
        int animationCurveNumber = Random.Range(0, animationCurves.Count);
        while (timer < time)
        {
            float angle = maxAngle * animationCurves[animationCurveNumber].Evaluate(timer / time);
            roulette.eulerAngles = new Vector3(roulette.eulerAngles.x, roulette.eulerAngles.y, -(angle + startAngle));
            timer += Time.deltaTime;
            yield return 0;
        }
        // Sets the exact end angle, because the last loop frame usually evaluates the curve short
        // of 1.
        roulette.eulerAngles = new Vector3(roulette.eulerAngles.x, roulette.eulerAngles.y, -(maxAngle + startAngle));
        spinning = false;
        rouletteController.RC.WrapperShowResult();
        rouletteController.RC.SetNeedle(false);
    }
}
