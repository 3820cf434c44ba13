/*
 * Holds two static share texts, one for Twitter and one for Facebook.
 */
using UnityEngine;


public class CommunityFeatures : MonoBehaviour {
	public static string COMMUNITY_TEXT_RESULT_SCREEN_TWITTER = "Test Game String Twitter";
	public static string COMMUNITY_TEXT_RESULT_SCREEN_FACEBOOK = "Test Game String FACEBOOK";
	
}
