/*
 * Fetches a plain-text ad configuration from url once at start and uses it to weight which
 * full-screen ad network is shown. Start waits for the download, puts the raw text on this
 * object's UILabel, then parses fixed lines into static fields that ShowFullScreenAD reads. Before
 * any parse the weights are 1, 0 and 0, so the first branch is always taken.
 */
using System;
using System.Collections;
using System.Globalization;

using UnityEngine;



public class QuasaRixAdsServerCtr : MonoBehaviour
{

	public static string ADMOB_ID = string.Empty;



	private static float OFFERWALL_TJ_PER = 1f;



	private static float OFFERWALL_SP_PER;



	public static string DISCOUNT_STR = string.Empty;



	private static float AD_ELSANO_PER = 1f;



	private static float AD_CHARTBOOST_PER;



	private static float AD_APPLOVIN_PER;



	public string url = "http://iosads.example:8080/ads-server/felad?pname=com.example.cocos2dzombie";



	public GameAdShow featureAdShow;



	private char[] lineSeparator = new char[1]
	{
		'\n'
	};



	private char[] shareSeparator = new char[1]
	{
		';'
	};



	private char[] keyValueSeparator = new char[1]
	{
		':'
	};

	// Use this for initialization
	private IEnumerator Start()
	{
		WWW www = new WWW(url);
		yield return www;
		if (www.error != null)
		{
			Debug.Log(www.error);
			yield break;
		}
		GetComponent<UILabel>().text = www.text;
		// Empty entries are dropped, so the indices below count only non-empty lines.
		string[] lines = www.text.Split(lineSeparator, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			// The third non-empty line is key:value, and its second colon-separated part becomes
			// the id.
			ADMOB_ID = lines[2].Split(keyValueSeparator, StringSplitOptions.RemoveEmptyEntries)[1];
			OFFERWALL_TJ_PER = float.Parse(lines[3].Split(shareSeparator, StringSplitOptions.RemoveEmptyEntries)[0], CultureInfo.InvariantCulture);
			OFFERWALL_SP_PER = float.Parse(lines[3].Split(shareSeparator, StringSplitOptions.RemoveEmptyEntries)[1], CultureInfo.InvariantCulture);
			DISCOUNT_STR = lines[4];
			// Line 6 holds three ';'-separated shares in the order Elsano, Chartboost, AppLovin.
			AD_ELSANO_PER = float.Parse(lines[5].Split(shareSeparator, StringSplitOptions.RemoveEmptyEntries)[0], CultureInfo.InvariantCulture);
			AD_CHARTBOOST_PER = float.Parse(lines[5].Split(shareSeparator, StringSplitOptions.RemoveEmptyEntries)[1], CultureInfo.InvariantCulture);
			AD_APPLOVIN_PER = float.Parse(lines[5].Split(shareSeparator, StringSplitOptions.RemoveEmptyEntries)[2], CultureInfo.InvariantCulture);
		}
		catch (IndexOutOfRangeException err)
		{
			// A short config stops at the first missing index, and fields assigned before it keep
			// their new values.
			Debug.Log(err);
		}
	}



	public static void ShowFullScreenAD()
	{
		// Weighted pick: with shares 0.5;0.3;0.2, a pick of 0.6 is not below 0.5 but is below 0.8,
		// so Chartboost is shown.
		float pick = UnityEngine.Random.Range(0f, AD_ELSANO_PER + AD_CHARTBOOST_PER + AD_APPLOVIN_PER);
		if (pick < AD_ELSANO_PER)
		{
			((QuasaRixAdsServerCtr)UnityEngine.Object.FindObjectOfType(typeof(QuasaRixAdsServerCtr))).featureAdShow.Show();
		}
		else if (pick < AD_ELSANO_PER + AD_CHARTBOOST_PER)
		{
			AndroidUtil.ShowChartBoost();
		}
		else
		{
			AndroidUtil.ShowApplovin();
		}
	}



	public static void ShowOfferWall()
	{
		ThirdPartUtil.ShowOfferWall();
	}
}
