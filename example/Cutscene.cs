using System.Collections;
using UnityEngine;

// Stand-in for the scene's transformation cutscene animation (not in the files): when the game starts the
// transformation, the clip plays and fires its two animation events on CutsceneTransformation, Reveal then Hide.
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
