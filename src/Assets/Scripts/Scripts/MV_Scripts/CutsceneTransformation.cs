/*
 * Reveal raises the reveal and gem-change events; Hide ends the transformation animation and
 * clears GamePlayManager's PauseCount flag.
 */
using UnityEngine;

public class CutsceneTransformation : MonoBehaviour
{
    void Start()
    {
      
    }

    void Update()
    {

    }

    public void Reveal()
    {
        EventManager.RevealDragon();
        EventManager.gp_GemChange();

    }

    public void Hide()
    {
       EventManager.EndTransformationAnimation();
       GamePlayManager.PauseCount = false;
    }

}
