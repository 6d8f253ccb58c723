/*
 * Plays a splash sequence. The CanvasGroup fades from opaque to clear over one second, and six
 * seconds after the start the loading object appears. The group then fades back to opaque over
 * half a second and Scene01 loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class splash : MonoBehaviour
{
    public CanvasGroup fade;
    public GameObject loading;

    void Start()
    {
        WrapperFade();
    }

    void WrapperFade()
    {
        StartCoroutine(Fade());
    }

    IEnumerator Fade()
    {
        fade.gameObject.SetActive(true);
        StartCoroutine(SmoothFadeCG(1, 0, 1, fade));
        // The first fade runs alongside this wait, so the six seconds count from the start of that
        // fade.
        yield return new WaitForSeconds(6);
        loading.SetActive(true);
        StartCoroutine(SmoothFadeCG(0, 1, 0.5f, fade));
        yield return new WaitForSeconds(0.5f);
        SceneManager.LoadScene("Scene01");
    }

    IEnumerator SmoothFadeCG(float startpos, float endpos, float seconds, CanvasGroup cg)
    {
        float t = 0;
        while (t <= 1.0)
        {
            t += Time.deltaTime / seconds;
            cg.alpha = Mathf.Lerp(startpos, endpos, Mathf.SmoothStep(0f, 1f, t));
            yield return 0;
        }
    }
}
