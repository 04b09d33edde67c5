/*
 * Listens for the dragon reveal event, looks up the type of the player's current gameplay dragon
 * and broadcasts it through EventManager.gp_EnableBackgroundGems so background gem effects can
 * react. Update keeps whichever gem object is held in currentActive visible only while the current
 * dragon is not in the EggCrack phase and gameplay is not paused.
 */
using UnityEngine;
using Dragons.Definitions;

public class GemSelector : MonoBehaviour {

	public GameObject FireGem;
	public GameObject GreenGem;
	public GameObject LavaGem;
	public GameObject UndeadGem;
	public GameObject ThreeHeadGem;
	public GameObject EnergyGem;
	public GameObject SmokeGem;
	public GameObject GoldGem;
	public GameObject FaerieGem;
	public GameObject SteamPunkGem;
	public GameObject IceGem;
	public GameObject SlimeGem;
	public GameObject CookieGem;
	
	GameObject currentActive;
	DragonType DType;
	// Use this for initialization
	void Start () {
		
	}
	
	void OnEnable() {
		EventManager.anim_revealDragonEvent += new EventManager.anim_revealDragon(GemReveal);
	}
	
	void OnDisable() {
		// A new delegate for the same method and instance compares equal, so this removes the
		// handler added in OnEnable.
		EventManager.anim_revealDragonEvent -= new EventManager.anim_revealDragon(GemReveal);
	}
	
	void Update () {
		if (currentActive != null) {
			currentActive.SetActive(	DataManager.player.ReturnCurrentDragonPhase()!=DragonPhase.EggCrack &&
			                         	!GamePlayManager.PauseCount
			                        );
		}
	}
	
	void GemReveal() {
		if (DataManager.player.ReturnGamePlayDragon(DataManager.player.CurrentDragon) != null) {
			DType = DataManager.player.ReturnGamePlayDragon(DataManager.player.CurrentDragon).DType;

			ShowGem(DType);		
		}
	}
	
	private void hideGem() {
		if (currentActive != null) {
			currentActive.SetActive(false);
		}
	}
	
	void ShowGem(DragonType type) {
		
		EventManager.gp_EnableBackgroundGems(type);
		
	}
	
	void enableGem(GameObject gemGO) {
		if (gemGO!=null) {
			if (currentActive!=null) {
				currentActive.SetActive(false);
			}
			gemGO.SetActive(true);
			currentActive = gemGO;
		}
	}
}
