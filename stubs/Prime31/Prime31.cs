// Stands in for the Prime31 Facebook plug-in; it is not Prime31. No network, no session: nobody is logged in.
using System;
using System.Collections.Generic;
using System.IO;

#pragma warning disable 0067

namespace Prime31
{
	public class P31Error
	{
	}

	public static class FacebookCombo
	{
		public static void init()
		{
		}
	}

	public static class FacebookManager
	{
		public static event Action sessionOpenedEvent;
		public static event Action<P31Error> loginFailedEvent;
		public static event Action<string> dialogCompletedWithUrlEvent;
		public static event Action<P31Error> dialogFailedEvent;
		public static event Action<object> graphRequestCompletedEvent;
		public static event Action<P31Error> graphRequestFailedEvent;
		public static event Action<bool> facebookComposerCompletedEvent;
		public static event Action<P31Error> reauthorizationFailedEvent;
		public static event Action reauthorizationSucceededEvent;
		public static event Action<P31Error> shareDialogFailedEvent;
		public static event Action<Dictionary<string, object>> shareDialogSucceededEvent;
	}

	public class Facebook
	{
		// Where the posts are printed
		public static TextWriter Output = Console.Out;

		public static readonly Facebook instance = new Facebook();

		public string accessToken = "";

		public void postMessage(string message, Action<string, object> completionHandler)
		{
			Post("postMessage", message, completionHandler);
		}

		public void postImage(byte[] image, string message, Action<string, object> completionHandler)
		{
			Post("postImage", message + " (" + image.Length + " bytes)", completionHandler);
		}

		public void postMessageWithLink(string message, string link, string linkName, Action<string, object> completionHandler)
		{
			// The link and link name are dropped here, and only the message is printed.
			Post("postMessageWithLink", message, completionHandler);
		}

		void Post(string call, string message, Action<string, object> completionHandler)
		{
			Output.WriteLine("facebook " + call + ": " + message);
			// Every post fails in this stub with this error text and a null result, where Prime31
			// sends the post to Facebook.
			completionHandler("nobody is logged in to Facebook", null);
		}
	}

	public static class Utils
	{
		public static void logObject(object obj)
		{
			Facebook.Output.WriteLine("log " + obj);
		}
	}
}
