/*
 * Drives one background gem particle effect per DragonType. The static currentType is shared by
 * every instance: SetGemObject marks the type picked by gp_enableGemsEvent as current and plays
 * only the matching effect, stopping and clearing the rest, or all of them when high resolution is
 * off.
 */
using UnityEngine;
using Dragons;
using Dragons.Definitions;

public class gpGemController : MonoBehaviour {
	
	public DragonType DType;

	private static DragonType currentType;
	private bool playing=true;
	
	void Start () {
		if (DType!=currentType) {
			GetComponent<ParticleSystem>().Play();
			playing=true;
		} else {
			GetComponent<ParticleSystem>().Stop();
			playing=false;	
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		if (DType!=currentType) return;
		// Only the current type's effect gets here; it pauses while a menu is up and resumes
		// after, and playing keeps Play and Stop from being called every frame.
		if (uiMenuManager.IsUp && playing) {
			GetComponent<ParticleSystem>().Stop();
			playing=false;	
		}
		if (!uiMenuManager.IsUp && !playing) {
			GetComponent<ParticleSystem>().Play();
			playing=true;
		}
	}
	
	void OnEnable() {
		EventManager.gp_enableGemsEvent += new EventManager.gp_enableGems(SetGemObject);
		EventManager.gp_setGemRateEvent += new EventManager.gp_setGemRate(SetGemRate);
		
	}
	
	void OnDisable() {
		EventManager.gp_enableGemsEvent -= new EventManager.gp_enableGems(SetGemObject);
		EventManager.gp_setGemRateEvent -= new EventManager.gp_setGemRate(SetGemRate);
	}
	
	void SetGemObject(DragonType dragontype) {
		if (DataManager.Options.EnableHiRes) {
			if (DType==dragontype) {
				currentType = dragontype;
				GetComponent<ParticleSystem>().Play();
			} else {
				GetComponent<ParticleSystem>().Stop();
				GetComponent<ParticleSystem>().Clear();
			}
		} else {
			GetComponent<ParticleSystem>().Stop();
			GetComponent<ParticleSystem>().Clear();
		}
		
	}
	
	void SetGemRate(DragonType dragontype, float rate) {
		if (DataManager.Options.EnableHiRes && dragontype==DType) {
			ParticleSystem.EmissionModule e = GetComponent<ParticleSystem>().emission;
			e.rateOverTime = rate;
		}
	}
	

}
