/*
 * Wraps the Prime31 Facebook plugin as a single object that persists across scene loads. Awake
 * records the instance for Get, Start initialises the plugin, and OnEnable and OnDisable attach
 * and detach logging handlers on the plugin's static events. The Post methods forward to
 * Facebook.instance, and the caller's completion handler receives the result.
 */
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;


public class tFacebook : MonoBehaviour
{
	void Awake()
	{
		s_instance = this;
		DontDestroyOnLoad( gameObject);
		tLog.Log( tLog.eType.Scene, "tFaceBook Ready");
	}

	/// <summary>
	/// Runs after every object's Awake, so the plugin is initialised once the singleton is
	/// registered.
	/// </summary>
	void Start()
	{
		FacebookCombo.init();
	}

	void Update()
	{
	}
	
	// Subscribe to events when on
	//
	void OnEnable()
	{
		// Each handler added here must be removed in OnDisable. The static events hold delegates
		// that point at this object, so an unmatched subscription keeps calling a disabled or
		// destroyed instance.
		FacebookManager.sessionOpenedEvent += sessionOpenedEvent;
		FacebookManager.loginFailedEvent += loginFailedEvent;
		FacebookManager.dialogCompletedWithUrlEvent += dialogCompletedEvent;
		FacebookManager.dialogFailedEvent += dialogFailedEvent;
		
		FacebookManager.graphRequestCompletedEvent += graphRequestCompletedEvent;
		FacebookManager.graphRequestFailedEvent += facebookCustomRequestFailed;

		FacebookManager.facebookComposerCompletedEvent += facebookComposerCompletedEvent;
		FacebookManager.reauthorizationFailedEvent += reauthorizationFailedEvent;
		FacebookManager.reauthorizationSucceededEvent += reauthorizationSucceededEvent;
		
		FacebookManager.shareDialogFailedEvent += shareDialogFailedEvent;
		FacebookManager.shareDialogSucceededEvent += shareDialogSucceededEvent;
	}
	
	/// <summary>
	/// Removes exactly the set of handlers added in OnEnable, in the same grouping, so the two
	/// lists should be edited together.
	/// </summary>
	void OnDisable()
	{
		FacebookManager.sessionOpenedEvent -= sessionOpenedEvent;
		FacebookManager.loginFailedEvent -= loginFailedEvent;
		FacebookManager.dialogCompletedWithUrlEvent -= dialogCompletedEvent;
		FacebookManager.dialogFailedEvent -= dialogFailedEvent;
		
		FacebookManager.graphRequestCompletedEvent -= graphRequestCompletedEvent;
		FacebookManager.graphRequestFailedEvent -= facebookCustomRequestFailed;
		
		FacebookManager.facebookComposerCompletedEvent -= facebookComposerCompletedEvent;
		FacebookManager.reauthorizationFailedEvent -= reauthorizationFailedEvent;
		FacebookManager.reauthorizationSucceededEvent -= reauthorizationSucceededEvent;
		
		FacebookManager.shareDialogFailedEvent -= shareDialogFailedEvent;
		FacebookManager.shareDialogSucceededEvent -= shareDialogSucceededEvent;
	}

	/// <summary>
	/// Returns whatever token the plugin currently holds; this class keeps no copy of its own.
	/// </summary>
	public string GetAccessToken()
	{
		return Facebook.instance.accessToken;
	}
	
	// FB Functionality
	//

	public void PostMessage( string message, Action<string, object> completionHandler)
	{
		Facebook.instance.postMessage( message, completionHandler);
	}

	/// <summary>
	/// Logs the call, then passes the image bytes and message through unchanged; success or failure
	/// arrives only through completionHandler.
	/// </summary>
	public void PostImage( Byte[] bytes, string message, Action<string, object> completionHandler)
	{
		tLog.Log( "tFacebook PostImage");
		Facebook.instance.postImage( bytes, message, completionHandler);
	}
	
	public void PostMessageWithLink( string message, string link, string linkName, Action<string, object> completionHandler)
	{
		Facebook.instance.postMessageWithLink( message, link, linkName, completionHandler);
	}

   void sessionOpenedEvent()
   {
		tLog.Log( "Facebook session opened");
   }

   void loginFailedEvent( P31Error error)
   {
       tLog.Log( "Facebook login failed: " + error);
   }

   void PostCompleteHandler( string error, object result)
   {
	   tLog.Log( "tFacebook PostCompleteHandler");

	   if( error != null)
	   {
			tLog.Log( error);
	   }
   }

    /// <summary>
    /// Dumps the whole graph result through the plugin's logging helper rather than parsing it.
    /// </summary>
    void graphRequestCompletedEvent( object obj)
    {
        tLog.Log( "graphRequestCompletedEvent");
        Prime31.Utils.logObject( obj);
    }

    void facebookCustomRequestFailed( P31Error error)
    {
        tLog.Log( "facebookCustomRequestFailed failed: " + error);
    }

    void facebookComposerCompletedEvent( bool didSucceed)
    {
        tLog.Log( "facebookComposerCompletedEvent did succeed: " + didSucceed);
    }

    void reauthorizationSucceededEvent()
    {
        tLog.Log( "reauthorizationSucceededEvent");
    }

    void reauthorizationFailedEvent( P31Error error)
    {
        tLog.Log( "reauthorizationFailedEvent: " + error);
    }

	void dialogCompletedEvent( string url)
    {
        tLog.Log( "dialogCompletedEvent: " + url);
    }

    void dialogFailedEvent( P31Error error)
    {
        tLog.Log( "dialogFailedEvent: " + error);
    }

    void shareDialogFailedEvent( P31Error error)
    {
        tLog.Log( "shareDialogFailedEvent: " + error);
    }

    void shareDialogSucceededEvent( Dictionary<string,object> dict)
    {
        tLog.Log( "shareDialogSucceededEvent");
        Prime31.Utils.logObject( dict);
    }

	/// <summary>
	/// Set in Awake and never cleared, so Get returns null before Awake runs, and the most recently
	/// awakened instance wins if more than one exists.
	/// </summary>
	private static tFacebook s_instance = null;
	public static tFacebook Get() { return s_instance; }
}
