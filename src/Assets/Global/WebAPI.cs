/*
 * Sends blocking HTTP GET and form-encoded POST requests and returns the response body as a
 * string, or an error string when the request fails. It also holds endpoint name constants and
 * builds Facebook Graph profile-picture URLs. All members are static, so every caller shares
 * API_URL and UserID.
 */
using UnityEngine;
using System;
using System.IO;
using System.Net;
using System.Text;

public static class WebAPI
{
	public static string API_URL = "http://www.gameserver.example/external/api/Dragons/";
	
	/// <summary>
	/// Endpoint names only: GetRequest and PostRequest take a complete URL and add nothing to it,
	/// so callers join these to API_URL themselves.
	/// </summary>
	public static string SET_USERDATA = "SetUserData";
	public static string GET_USERDATA = "GetUserData";
	public static string GET_FRIENDDATA = "GetFriendData";
	public static string SET_FOUNDERDATA = "SetFounderData";
	public static string RETURN_CHECKCODE = "ReturnCheckCode";
	public static string CONSUME_PROMOCODE = "ConsumePromoCode";
	
	//New promo codes
	public static string RETURN_REQUESTCHECK = "ReturnRequestCheck";
	public static string CONSUME_REQUEST = "ConsumeRequest";
	
	public static string SHARE_GENERATECODE = "GenerateCode";
	public static string SHARE_GETSHARECOUNT = "GetShareCount";
	public static string SHARE_USESHARECODE = "UseShareCode";
	public static string GET_STAMP	 = "GetStamp";
	
	public static string FRIENDS = "friends";
	public static string GLOBAL = "global";
	
	public static string UserID = "0";
	
	/// <summary>
	/// Blocks until the whole body is read, and both the response and the reader are disposed on
	/// return.
	/// </summary>
	public static string GetRequest(string geturl)
	{
		HttpWebRequest request = (HttpWebRequest)WebRequest.Create(geturl);
		request.Method = "GET";
		
		HttpWebResponse response = null;
		
		try {
			using (response = (HttpWebResponse)request.GetResponse())
			{
				using (var reader = new StreamReader(response.GetResponseStream()))
				{
					return reader.ReadToEnd();
				}
			}
		} catch (Exception ex) {
			Debug.Log("Error: GET Request >>>>" + ex.Message);	
			// Failures come back as a normal return value, so callers must check for this prefix
			// to tell an error from a body.
			return "Error: GET Request >>>>" + ex.Message;
		}
		
	}
	
	//POST REQUEST METHOD
	public static string PostRequest(string url, string postData)
	{
		HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
		request.Method = "POST";
		
		try
		{
			// The body is encoded as ASCII, and ContentLength is set from that byte count before
			// the stream is opened.
			byte[] postBytes = Encoding.ASCII.GetBytes(postData);
			request.ContentType = "application/x-www-form-urlencoded";
			request.ContentLength = postBytes.Length;
			
			Stream requestStream = request.GetRequestStream();
			requestStream.Write(postBytes, 0, postBytes.Length);
			requestStream.Close();
			
			using (WebResponse response = request.GetResponse())
			{
				using (var readStream = new StreamReader(response.GetResponseStream()))
				{
					return readStream.ReadToEnd();	
				}
			}
		}
		catch(Exception ex)
		{
			// Unlike GetRequest, this path returns the error text without logging it.
			return "Error: POST Request >>>>" + ex.Message;	
		}
	}
	
	public static string GetWebUserID(string FBID)
	{
		return "0";
	}
	
	public static string HashIt(string s){
		return Dragons.Security.newhash(s);
	}
	
	public static string GetFBPictureURL(string facebookID, int? width = null, int? height = null, string type = null)
    {
		// Each optional part adds a leading '&', and parts left null are skipped; for example,
		// width 50 and type "square" give "&width=50&type=square".
		string query = (width != null ? "&width=" + width : "") + (height != null ? "&height=" + height : "") + (type != null ? "&type=" + type : "");
		// Substring(1) drops the first '&', so the example becomes "?width=50&type=square"; with
		// no options there is no '?' at all.
		string pictureURL = "https://graph.facebook.com/" + facebookID + "/picture" + (query.Length > 0 ? "?" + query.Substring(1) : "");
		Debug.Log("PICTURE URL? " + pictureURL);
		return pictureURL;
    }
}
