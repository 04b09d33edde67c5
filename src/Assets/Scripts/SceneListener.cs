/*
 * Loads the CoreGame scene whenever a load-scene event is raised while this is enabled; the scene
 * name passed in is not used.
 */
using UnityEngine;

public class SceneListener : MonoBehaviour {

    void OnEnable()
    {
        EventManager.gp_loadSceneEvent += changeScene;
    }

    void OnDisable()
    {
        EventManager.gp_loadSceneEvent -= changeScene;
    }

    void changeScene(string scenName)
    {
        Application.LoadLevel("CoreGame");
    }
}
