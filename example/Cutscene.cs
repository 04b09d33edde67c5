using System.Collections;
using UnityEngine;

// The CoreGame scene's transformation clip: once started it fires its animation events Reveal, then Hide.
public class Cutscene : MonoBehaviour
{
    public CutsceneTransformation transformation;
    public float RevealAt = 1f;
    public float HideAt = 2f;

    void OnEnable()
    {
        EventManager.anim_startTransformEvent += play;
    }

    void OnDisable()
    {
        EventManager.anim_startTransformEvent -= play;
    }

    void play()
    {
        StartCoroutine(run());
    }

    IEnumerator run()
    {
        yield return new WaitForSeconds(RevealAt);
        transformation.Reveal();
        yield return new WaitForSeconds(HideAt - RevealAt);
        transformation.Hide();
    }
}
