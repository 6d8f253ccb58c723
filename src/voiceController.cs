/*
 * Plays voice clips one at a time with the Animator's talk flag set, and pulses each clip's
 * buttons at scheduled delays. It also shows or hides the character with enter and exit
 * animations, and blinks its first blend shape in a loop. The static VC exposes this instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Voice
{
    public AudioSource aud;
    public RectTransform[] btn;
    /// <summary>
    /// The delay in seconds before each button's pulse, counted from the previous pulse. It needs
    /// at least as many entries as btn.
    /// </summary>
    public float[] waitEffect;
}

public class voiceController : MonoBehaviour
{
    public static voiceController VC;
    public Voice[] allVoices;
    [HideInInspector]
    public bool isVoice;
    [Header("Prudence")]
    public Animator prudence;
    [HideInInspector]
    public bool isPrudence;

    public SkinnedMeshRenderer SMR;

    void Awake()
    {
        VC = this;
    }

    void Start()
    {
        WrapperBlink();
    }

    /// <summary>
    /// While a clip plays, isVoice is already set, so further calls start nothing until it ends.
    /// </summary>
    public void WrapperPlayVoice(int ind)
    {
        if (!isVoice)
        {
            StartCoroutine(PlayVoice(ind));
        }
    }

    bool stop;
    IEnumerator PlayVoice(int ind)
    {
        float StartTime = Time.time, t = 0;
        isVoice = true;
        SetTalk(true);
        WrapperEffect(ind);
        allVoices[ind].aud.Play();
        stop = false;
        // Ends when the clip's length has passed since Play or when SetStop sets stop. The yield
        // comes before the measurement, so the talk flag stays on for at least one frame.
        while (t < allVoices[ind].aud.clip.length && !stop)
        {
            yield return 0;
            t = Time.time - StartTime;
        }
        SetTalk(false);
        isVoice = false;
    }

    void SetStop()
    {
        if (isVoice)
        {
            stop = true;
        }
    }

    public void WrapperEffect(int ind)
    {
        StartCoroutine(Effect(ind));
    }

    IEnumerator Effect(int ind)
    {
        for (int i = 0; i < allVoices[ind].btn.Length; i++)
        {
            // The waits run one after another: delays of 1 and 2 pulse the first button at 1
            // second and the second at 3.
            yield return new WaitForSeconds(allVoices[ind].waitEffect[i]);
            StartCoroutine(EffectF(ind, i));
        }
    }

    IEnumerator EffectF(int ind, int i)
    {
        // Scales to 120% of the starting scale over 0.5 seconds, then back over 0.5 seconds.
        Vector3 origin = allVoices[ind].btn[i].localScale;
        StartCoroutine(SmoothScaleRT(origin, origin * 1.2f, 0.5f, allVoices[ind].btn[i]));
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(SmoothScaleRT(origin * 1.2f, origin, 0.5f, allVoices[ind].btn[i]));
        yield return new WaitForSeconds(0.5f);
    }

    public void WrapperSetPrudence(bool s)
    {
        StartCoroutine(SetPrudence(s));
    }

    IEnumerator SetPrudence(bool s)
    {
        // Showing activates the object before the cross-fade. Hiding plays the named exit state
        // and deactivates the object only after 3.833 seconds, with isPrudence true until then.
        if (s)
        {
            isPrudence = true;
            prudence.gameObject.SetActive(true);
            prudence.CrossFade("prudencia_salto", 0.1f);
            yield return new WaitForSeconds(3.833f);
        }
        else
        {
            prudence.CrossFade("prudencia_saltoR", 0.1f);
            yield return new WaitForSeconds(3.833f);
            prudence.gameObject.SetActive(false);
            isPrudence = false;
        }
    }

    public void SetTalk(bool s)
    {
        if (s)
        {
            prudence.SetBool("talk", true);
        }
        else
        {
            prudence.SetBool("talk", false);
        }
    }

    void WrapperBlink()
    {
        StartCoroutine(Blink());
    }

    /// <summary>
    /// One blink every 3.4 seconds: a 3-second pause, then blend shape 0 eases from 0 to 100 and
    /// back, 0.2 seconds each way.
    /// </summary>
    IEnumerator Blink()
    {
        while (true)
        {
            yield return new WaitForSeconds(3);
            StartCoroutine(SmoothSMR(0, 100, 0.2f, SMR));
            yield return new WaitForSeconds(0.2f);
            StartCoroutine(SmoothSMR(100, 0, 0.2f, SMR));
            yield return new WaitForSeconds(0.2f);
        }
    }

    IEnumerator SmoothScaleRT(Vector3 startpos, Vector3 endpos, float seconds, RectTransform rt)
    {
        float t = 0;

        while (t <= 1.0)
        {
            t += Time.deltaTime / seconds;

            rt.localScale = Vector3.Lerp(startpos, endpos, Mathf.SmoothStep(0f, 1f, t));
            yield return 0;
        }
    }

    IEnumerator SmoothSMR(float startpos, float endpos, float seconds, SkinnedMeshRenderer smr)
    {
        float t = 0;

        while (t <= 1.0)
        {
            t += Time.deltaTime / seconds;

            float val = Mathf.Lerp(startpos, endpos, Mathf.SmoothStep(0f, 1f, t));
            smr.SetBlendShapeWeight(0, val);
            yield return 0;
        }
    }

    /// <summary>
    /// Same timing as SmoothScaleRT, applied to localPosition.
    /// </summary>
    IEnumerator SmoothMove(Vector3 startpos, Vector3 endpos, float seconds, Transform trans)
    {
        float t = 0;

        while (t <= 1.0)
        {
            t += Time.deltaTime / seconds;

            trans.localPosition = Vector3.Lerp(startpos, endpos, Mathf.SmoothStep(0f, 1f, t));
            yield return 0;
        }
    }
}
