/*
 * Redeems promo codes with a remote service in two requests. CheckCode starts _checkCode, which
 * sends method=Check; only a "pass" reply whose HashData verifies leads on to processCheck, which
 * sends the same code with method=Consume under a different hash key. A verified consume reply
 * grants the gift described by the Check reply: keys, an unowned dragon or an unowned upgrade. The
 * public pass and consumepass fields keep the latest results, and replies are JSON read into
 * PromoRequestDefinition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using JsonFx.Json;
using Dragons.Definitions;
using Dragons.Logic;

public class PromoManager : MonoBehaviour {

	public bool pass = false;
	public bool consumepass = false;
	
	void Start() 
	{
		
	}
	
	//call this from outside to test code to unlock codes
	public void CheckCode(string codetocheck)
	{
		// Null or empty codes send no request.
		if(!string.IsNullOrEmpty(codetocheck))
		{
			StartCoroutine("_checkCode",codetocheck);
		}
	}
	
	IEnumerator _checkCode(string codetocheck)
	{
		yield return null;
		Dragons.Security.ResetHash("<CHECK_HASH_KEY>");
		// The val parameter is the hash key set by ResetHash, then "::~", then the base64 of the
		// salt bytes.
		string hashToUse = Dragons.Security.HashKey + "::~" + Convert.ToBase64String(Dragons.Security._saltBytes);
		
		// EscapeURL keeps spaces or & in the code from breaking the query string.
		WWW www = new WWW("http://promo.example/content/external/ConsumeDragonCode.aspx?code=" + WWW.EscapeURL(codetocheck) +  "&val=" + hashToUse + "&method=Check");
		yield return www;
		
		
		PromoRequestDefinition p = JsonReader.Deserialize<PromoRequestDefinition>(www.text);
		
		// pass follows the reply status even when the hash check that follows fails.
		pass = (p.Status=="pass");
		
		if(pass && Dragons.Security.VerifyHash("<CHECK_VERIFY_SECRET>","MD5",p.HashData))
		{
			StartCoroutine(processCheck(p,codetocheck));
		}
		else if(!pass)
		{
			Debug.Log("failed: " + p.Msg);
		}
		else
		{
			Debug.Log("check code has not verified");
		}
	}
	
	IEnumerator processCheck(PromoRequestDefinition p,string codetocheck)
	{
		if(p.Status == "pass")
		{
			Dragons.Security.ResetHash("<CONSUME_HASH_KEY>");
			string hashToUse = Dragons.Security.HashKey + "::~" + Convert.ToBase64String(Dragons.Security._saltBytes);
			WWW www = new WWW("http://promo.example/content/external/ConsumeDragonCode.aspx?code=" + WWW.EscapeURL(codetocheck) +  "&val=" + hashToUse + "&method=Consume");
			yield return www;
			
			PromoRequestDefinition d = JsonReader.Deserialize<PromoRequestDefinition>(www.text);
			consumepass = d.Status=="pass" ? true : false;
			
			if(consumepass && Dragons.Security.VerifyHash("<CONSUME_VERIFY_SECRET>","MD5",d.HashData))
			{
				//give item
				string type = p.GiftType; 
				// The gift comes from the Check reply p; the Consume reply d only authorizes it.
				switch(type)
				{
				case "keys":
					DataManager.player.UpdateKeyInventory(UpdateMathType.Plus,p.GiftAmount);
					Debug.Log("[[[[[[ " + p.GiftAmount + "keys recieved ]]]]]]");
					break;
				case "dragon":
					DragonDefinition _dragon = DataManager.player.ReturnGamePlayDragon(p.ItemID);
					
					// An unowned dragon is granted by crediting its KeyCost in keys and then
					// calling PurchaseDragon; an owned one grants nothing.
					int ownedDragonIndex = DataManager.player.DragonsOwned.FindIndex(x=>x.ID==_dragon.ID);
					
					if(ownedDragonIndex<0)
					{
						DataManager.player.UpdateKeyInventory(UpdateMathType.Plus,_dragon.KeyCost);
						DataManager.player.PurchaseDragon(p.ItemID);
					}
					else
					{
						//already owned
						Debug.Log("Dragon already owned");
					}
					break;
				case "upgrade":
					// Added only if no upgrade with this ID has QuantityOwned above zero.
					int ownedUpgradeIndex = DataManager.CoreData.Upgrades.FindIndex(x => x.ID== p.ItemID &&  x.QuantityOwned > 0);
					int upgradeIndex = DataManager.CoreData.Upgrades.FindIndex(x => x.ID== p.ItemID);
					if(ownedUpgradeIndex<0)
					{
						UpgradeDefinition up = DataManager.CoreData.Upgrades[upgradeIndex];
						DataManager.player.AddUpgrade(up);
						Debug.Log ("[[[ Upgrade " + up.Name + " added ]]]");
					}
					else	
					{
						Debug.Log("Item Already Owned");	
					}
					
					break;
				// A "founder" gift grants nothing here, although "Code Consumed" is still logged.
				case "founder":
					break;
				}
				
				Debug.Log("Code Consumed");
			}
			else if(!consumepass)
			{
				Debug.Log("Consume Failed: " + d.Msg);
			}
			else
			{
				Debug.Log("Consume hash not verified");
			}
		}
		else
		{
			Debug.Log("Check Failed: " + p.Msg);	
		}
	}
	
	T returnFakeResponse<T>(string hashdata)
	{
			PromoRequestDefinition d= new PromoRequestDefinition()
			{
				HashData = hashdata, Status = "pass", Msg = string.Empty, GiftType = "keys", GiftAmount = 1, ItemID = 0
			};
			
			if(!this.pass)
			{
				d.GiftAmount=0;
				d.GiftType=string.Empty;
				d.Status = "error";
				d.Msg = "This Code is not available";
			}
			
			PromoConsumeDefinition p  = new PromoConsumeDefinition()
				{
					HashData = hashdata, Msg = "consumed", Status = "pass"
				};
			
			if(!this.consumepass)
			{
				p.Status="error";
				p.Msg="This Code has already been used";
			}
			
			object _obj = new object();
			
			if(typeof(T)==d.GetType())
			{
				_obj = d;
			}
			else
			{
				_obj = p;
			}
			
			return (T)_obj;
	}
}

/// <summary>
/// Reply fields filled by JsonFx from the service's JSON; Status "pass" means success and Msg
/// carries the failure text.
/// </summary>
public class PromoRequestDefinition
{
	public string HashData;
	public string Status;
	public string Msg;
	public string GiftType;
	public int GiftAmount;
	public int ItemID;
}

public class PromoConsumeDefinition
{
	public string HashData;
	public string Status;
	public string Msg;
}
