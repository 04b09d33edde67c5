/*
 * Static helpers shared by gameplay code: preset colors, lookup of a dragon's scene object by ID,
 * mapping and stepping of dragon phases, the reward amount and elapsed time.
 */
using UnityEngine;
using System;

public class Helper {
    public static Color ColorRed = new Color(1, 0, 0);
    public static Color ColorOrange = new Color(0.96f, 0.58f, 0);
    public static Color ColorWhite = new Color(1, 1, 1);
    public static Color ColorGray = new Color(0.5f, .5f, .5f);
    public static Color ColorGreen = new Color(0.29f, 0.88f, 0);

    public static GameObject GetDragonGameObjectByID(int id) {
        // IDs under 10 are formatted as two-digit hex, which for 0 to 9 equals zero-padded
        // decimal: 5 gives "05Dragon", while 12 gives "12Dragon".
        string dragname =  id < 10 ? id.ToString("x2") + "Dragon" : id.ToString() + "Dragon";
		GameObject dragObj = GameObject.Find(dragname);
		
        if (dragObj != null) {
            return dragObj;
        }

        Debug.Log("TRANSITIONMANAGER:  Could not find Dragon - " + dragname);
        // Never returns null; a missing object is logged and then thrown as an Exception.
        throw new Exception("Dragon Object Null: " + dragname);
    }
    
    public static string GameObjectDragonPhaseName(Dragons.Definitions.DragonPhase phase)
    {
    	switch (phase)
    	{
    		case Dragons.Definitions.DragonPhase.Egg:
			case Dragons.Definitions.DragonPhase.EggCrack:
				return "DragonA";
			case Dragons.Definitions.DragonPhase.Young:
				return "DragonB";
			case Dragons.Definitions.DragonPhase.Adult:
			case Dragons.Definitions.DragonPhase.Ultimate:
				return "DragonC";
			default:
				// Phases not listed, such as Locked, map to DragonB.
				return "DragonB";	
    	}
    }

    public static Dragons.Definitions.DragonPhase GetPreviousPhase(Dragons.Definitions.DragonPhase phase)
    {
    	switch (phase)
    	{
    		case Dragons.Definitions.DragonPhase.EggCrack:
				return Dragons.Definitions.DragonPhase.Egg;
			case Dragons.Definitions.DragonPhase.Young:
				return Dragons.Definitions.DragonPhase.EggCrack;
			case Dragons.Definitions.DragonPhase.Adult:
				return Dragons.Definitions.DragonPhase.Young;
			case Dragons.Definitions.DragonPhase.Ultimate:
				return Dragons.Definitions.DragonPhase.Adult;
			default:
				// Egg and any unlisted phase map to Egg.
				return Dragons.Definitions.DragonPhase.Egg;	
    	}
    } 

    public static Dragons.Definitions.DragonPhase GetNextPhase(Dragons.Definitions.DragonPhase phase)
    {
    	switch (phase)
    	{
    		case Dragons.Definitions.DragonPhase.Egg:
				return Dragons.Definitions.DragonPhase.EggCrack;
			case Dragons.Definitions.DragonPhase.EggCrack:
				return Dragons.Definitions.DragonPhase.Young;
			case Dragons.Definitions.DragonPhase.Young:
				return Dragons.Definitions.DragonPhase.Adult;
			case Dragons.Definitions.DragonPhase.Adult:
				return Dragons.Definitions.DragonPhase.Ultimate;
			// Ultimate is the last step and maps to itself; unlisted phases restart at EggCrack.
			case Dragons.Definitions.DragonPhase.Ultimate:
				return Dragons.Definitions.DragonPhase.Ultimate;
			default:
				return Dragons.Definitions.DragonPhase.EggCrack;	
    	}		
    }
    
    public static float GetRewardAmount()
    {
    	float amount = 0;
    	if(DataManager.player != null)
    	{
    		float min = 10 * 60;// 10 Minutes
			// ReturnCurrentDragonGPS() times 600, rounded, with 600 as the floor: 2.5 gives 1500,
			// and 0.5 gives 300, which is raised to 600. With no player it returns 0.
			amount = Mathf.Round(DataManager.player.ReturnCurrentDragonGPS() * min);
        	if (amount < min)
        	{
				amount = min;
            }
    	}
    	return amount;
    }
    
    public static TimeSpan getElapsedTime(DateTime since) {
		// Both times are converted to UTC before subtracting, so a local or a UTC since gives the
		// same span; a since one hour ago yields about one hour.
		DateTime utcNow = DateTime.Now.ToUniversalTime();
		return utcNow.Subtract(since.ToUniversalTime());
	}
}
