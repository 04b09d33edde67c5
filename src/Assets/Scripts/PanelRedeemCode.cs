/*
 * Redeems a promo code typed into the input field. OnSubmit passes the text to submit, which sends
 * a blocking GET request to the web API with a freshly salted hash and the code. If the status is
 * pass and the returned hash verifies, the gift is applied and ConsumeGift sends a second request
 * to mark the code used. Failure messages are turned into status text, and request or parse
 * exceptions are shown as a request error.
 */
using UnityEngine;
using Dragons;
using System;
using Dragons.Definitions;



public class PanelRedeemCode : MonoBehaviour {

    #region object refs
    public UIInput inputField;
    public UILabel statusLabel;

    public GameObject darkBlocker;
    #endregion

    #region Functions

    //On Enable
    void OnEnable()
    {
        if (statusLabel != null) statusLabel.text = string.Empty;
    }

    //Submit a promo code
    //start
    public void submit(string code)
    {
        // newhash uses a random salt, so each request carries a different Base64 value; "+" is
        // escaped as %2B so it survives in the query string.
        string key = Security.newhash("PASSCODE_SECRET");
        string final = key.Replace("+", "%2B");

        string newUrl = WebAPI.API_URL + WebAPI.RETURN_CHECKCODE+"?passcode="+final+"&code="+code;

        try
        {
            string res = WebAPI.GetRequest(newUrl);
            PromoRequestDefinition p = JsonFx.Json.JsonReader.Deserialize<PromoRequestDefinition>(res);
			if(p.Status == "pass")
			{

                // The server's hash is checked by re-hashing the fixed string with the salt taken
                // from the end of that hash.
                if (Security.VerifyHash("SERVER_CHECK_SECRET", "MD5", p.HashData))
                {

                    // Only the "keys" gift type applies anything; for any other type nothing is
                    // granted, but the code is still consumed.
                    switch (p.GiftType)
                    {
                        case "keys":
                            DataManager.player.UpdateKeyInventory(UpdateMathType.Plus, p.GiftAmount);
                            statusLabel.text = "Success!";
                            EventManager.NewsFlash("Added " + p.GiftAmount + "Keys!");
                            // Hides this panel and the blocker; OnEnable clears the status text
                            // the next time the panel opens.
                            this.gameObject.SetActive(false);
                            if (darkBlocker != null) darkBlocker.SetActive(false);
                            break;
                    }
                    
                    ConsumeGift(code);
                }
                else
                {
                    Debug.LogError(">>>> HASH FROM SERVER INCORRECT");
                }
            }
            else
            {
                // Server messages are matched by case-insensitive substring in this order, so a
                // message containing both "found" and "used" is shown as not found.
                string errMessage = p.Msg.ToLower();
                if (errMessage.Contains("found"))
                {
                    Debug.LogError(">>>> Code Not Found");
                    statusLabel.text = "Code Not Found";
                }
                else if (errMessage.Contains("used"))
                {
                    Debug.LogError(">>>> Code already Used");
                    statusLabel.text = "Code already Used";
                }
                else if (errMessage.Contains("disabled"))
                {
                    Debug.LogError(">>>> Code is Disabled");
                    statusLabel.text = "Code is Disabled";
                }
                else
                {
                    Debug.LogError(">>>> Sent wrong hashkey");
                    statusLabel.text = "Validation Error";
                }
            }
        }
        catch (Exception e)
        {
            // Catches network and deserialization failures, as well as a null Msg on a failed
            // status.
            Debug.LogError("<<<<<<<------ REQUEST Exception error: " + e.Message + "\n" + e.StackTrace);
            statusLabel.text = "Request Error";
        }
    }//end

    //Consume a promo Code
    //start
    public void ConsumeGift(string code)
    {
        // Uses the same request scheme as submit, but with its own hashed string and endpoint. The
        // result is only logged, because the gift has already been applied.
        string key = Security.newhash("CONSUME_SECRET");
        string final = key.Replace("+", "%2B");

        string newUrl = WebAPI.API_URL + WebAPI.CONSUME_PROMOCODE + "?passcode=" + final + "&code=" + code;

        try
        {
            string res = WebAPI.GetRequest(newUrl);
            PromoConsumeDefinition p = JsonFx.Json.JsonReader.Deserialize<PromoConsumeDefinition>(res);
            if (p.Status == "pass")
            {
                if (Security.VerifyHash("SERVER_CONSUME_SECRET","MD5",p.HashData))
                {
                }
            }
            else
            {
                if (p.Msg.ToLower().Contains("found"))
                {
                    Debug.LogError(">>>> Code Not Found");
                }
                else
                {
                    Debug.LogError(">>>> Sent wrong hashkey");
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("<<<<<<<------ CONSUME Exception error: " + e.Message + "\n" + e.StackTrace);
        }
    }//end

    //onSubmit
    //start
    public void OnSubmit()
    {
        // Nothing is sent without an input field; an empty code is still submitted.
        if (inputField != null)
        {
            string newCode = inputField.text;

            submit(newCode);
        }
    }//end
    #endregion

}
