/*
 * Keeps at most one lava object active, chosen by dragon ID, whenever a dragon's phase is set or a
 * dragon switch starts; the phase argument is not used.
 */
using UnityEngine;
using System.Collections.Generic;
using Dragons;
using Dragons.Definitions;

public class LavaPhaseChanger : MonoBehaviour {
    public List<GameObject> Lavas;
    
	void OnEnable() {
		
		
		EventManager.gp_setDragonPhaseEvent += new EventManager.gp_setDragonPhase(changePhase);
		EventManager.gp_switchDragonEvent += new EventManager.gp_switchDragon(transitionStarted);
	}
	
	void OnDisable() {
	
		EventManager.gp_setDragonPhaseEvent -= new EventManager.gp_setDragonPhase(changePhase);
		EventManager.gp_switchDragonEvent -= new EventManager.gp_switchDragon(transitionStarted);
	}
	
	private void transitionStarted(int from, int to, SwitchDirection dir) {
		// Uses the ID of the dragon being switched to.
		changePhase ( DataManager.player.GamePlayDragons[to].ID, DataManager.player.ReturnGamePlayDragon(DataManager.player.CurrentDragon).Phase);
	
	}
    
    private void changePhase(int id, DragonPhase dphase)
    {
        foreach (GameObject go in Lavas)
        {
            go.SetActive(false);
        }

        // IDs are one-based: ID 1 enables Lavas[0], and an ID outside 1 to Lavas.Count makes the
        // List indexer throw.
        if (Lavas[id-1] != null)
        Lavas[id-1].SetActive(true);
    }
}
