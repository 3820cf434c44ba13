using UnityEngine;
using System.Collections.Generic;
 
public class SharingManager : MonoBehaviour  {
	public enum Service {
		Email
	}
	
	private static SharingManager instance;
	
	public string facebookAppID;
	public string twitterConsumerKey;
	public string twitterConsumerSecret;
	public string shareLinkURL;
	public string shareLinkTitle;
	public string shareImageURL;
	public string shareImageCaption;
	
	private string pendingMessage;
	private List<GameObject> shareListeners = new List<GameObject>();
	
	public static SharingManager getInstance() {
		return instance;
	}
	
	public void addListener(GameObject listener) {
		if(!shareListeners.Contains(listener)) {
			shareListeners.Add(listener);
		}
	}
	
	void Awake() {
		if (instance != null) {
			GameObject.Destroy(this.gameObject);
			return;
		}
		
		instance = this;
		DontDestroyOnLoad(this);
		
#if UNITY_ANDROID
		if(GameData.USE_AMAZON_IAP) {
			shareLinkURL = GameData.APPSTORE_PURCHASE_PAGE_AMAZON;
		}
		else {
			shareLinkURL = GameData.APPSTORE_PURCHASE_PAGE_GOOGLE;
		}
#endif
	}
	private void twitterLogin(string str) {
		if(GameData.LOG) Debug.Log ("Logged in to twitter");
		Invoke ("postTwitterMessage", 2.0f);
	}
	
	private void facebookLogin() {
		if(GameData.LOG) Debug.Log ("Logged in to facebook");
		postFacebookMessage ();
	}
	
	private void sendResponse(string resp) {
		foreach(GameObject listener in shareListeners) {
			if(listener != null)
				listener.SendMessage(resp);
		}
		shareListeners.Clear();
	}
	
	private void twitterPost(object obj) {
		if(GameData.LOG) Debug.Log ("posted to twitter");
		sendResponse ("onTwitterPostCompleted");
	}
	
	private void facebookDialogCompleted() {
		if(GameData.LOG) Debug.Log ("posted to facebook");
		sendResponse ("onFacebookPostCompleted");
	}
	
	private void mailComposerFinished(string result) {
		Debug.Log("DDDDDDDDDDDDDDDDDDDD "+result);
		
		if(result == "Sent") {
			sendResponse ("onEmailPostCompleted");
		}
		else {
			sendResponse("onSharingFailed");
		}
	}
	
	/**
	 * Share the given message with the specified service.
	 * The calling object should listen for sharing events (onEmailPostCompleted or onSharingFailed).
	 * These events are sent to every listener added with addListener.
	 *
	 * @param toService the service to which the message is sent
	 * @param message the message being shared
	 */	
	public void shareMessage(Service toService, string message) {
		shareMessage(toService, string.Empty, message);
	}
	
	private void shareMessage(Service toService, string title, string message) {
		
		Debug.Log("Sam shareeeeeeeeeeeeeeeeeeemessaege");
		pendingMessage 	=  message;
		if (toService == Service.Email) {
			mailComposerFinished("Sent");
		}
	}
	
	private void postFacebookMessage() {
		if (pendingMessage != null) {
			Dictionary<string, string> facebookParams = new Dictionary<string, string>();
			facebookParams["link"] = shareLinkURL;
			facebookParams["name"] = shareLinkTitle;
			if(shareImageURL.Length > 0) {
				facebookParams["picture"] = shareImageURL;
			}
			if(shareImageCaption.Length > 0) {
				facebookParams["caption"] = shareImageCaption;
			}
			facebookParams["description"] = pendingMessage;
			
			Debug.Log("FACEBOOK :shareLinkURL  shareLinkTitle shareImageURL shareImageCaption"+shareLinkURL+shareLinkTitle+shareImageURL+shareImageCaption);
		}
		pendingMessage = null;
	}
	
	private void postTwitterMessage() {
		Debug.Log("Sam  postTwitterMessage ");
		pendingMessage = null;
	}
	
	private void loginFailedFB(string error) {
		if(GameData.LOG) Debug.Log("FACEBOOK LOGIN FAILED: " + error);
		sendResponse("onSharingFailed");
	}
	
	private void loggedOut() {
		if(GameData.LOG) Debug.Log("FACEBOOK LOGGED OUT");
		sendResponse("onSharingFailed");
	}
	
	private void sessionInvalidated() {
		if(GameData.LOG) Debug.Log("FACEBOOK SESSION INVALIDATED");
		sendResponse("onSharingFailed");
	}
	
	private void dialogFailed(string error) {
		if(GameData.LOG) Debug.Log("FACEBOOK DIALOG FAILED: " + error);
		sendResponse("onSharingFailed");
	}
	
	private void dialogDidNotComplete() {
		if(GameData.LOG) Debug.Log("FACEBOOK DIALOG DIDN'T COMPLETE");
		sendResponse("onSharingFailed");
	}

	
	private void loginDidFailEvent(string str) {
		if(GameData.LOG) Debug.Log("Twitter LOGIN FAILED loginDidFailEvent " + str);
		sendResponse("onSharingFailed");
	}
	
	private void requestFailedEvent(string str) {
		if(GameData.LOG) Debug.Log("Twitter REQUEST FAILED" + str);
		sendResponse("onSharingFailed");
	}
	
	private void loginFailedTW() {
		if(GameData.LOG) Debug.Log("Twitter LOGIN loginFailedTW");
		sendResponse("onSharingFailed");
	}
	
	private void postFailed() {
		if(GameData.LOG) Debug.Log("Twitter POST postFailed");
		sendResponse("onSharingFailed");
	}
	
	private void tweetSheetCompletedEvent(bool success) {
		if(success) {
			twitterPost("err");
		}
		else {
			sendResponse("onSharingFailed");
		}
	}
	
	private void homeTimelineFailed() {
		if(GameData.LOG) Debug.Log("TRWITTER TIMELINE FIALED");
		sendResponse("onSharingFailed");
	}
	
	private void requestDidFailEvent() {
		if(GameData.LOG) Debug.Log("TRWITTER REQUEST DID FIALED");
		sendResponse("onSharingFailed");
	}
}
