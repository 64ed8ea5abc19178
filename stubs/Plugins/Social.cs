// Stand-ins for the analytics, Facebook and Twitter SDKs: each call prints what it would do.
using UnityEngine;

public class GoogleAnalytics
{
	public void logPageView(string page) { Debug.Log("analytics: page " + page); }
	public void logEvent(string category, string action, string label) { Debug.Log("analytics: " + category + "/" + action + "/" + label); }
	public void logEvent(string category, string action, string label, long value) { Debug.Log("analytics: " + category + "/" + action + "/" + label + " = " + value); }
}

public static class Google
{
	public static readonly GoogleAnalytics analytics = new GoogleAnalytics();
}

public class FrozenFacebook
{
	public void Like() { Debug.Log("Facebook: like"); }
}

public class FrozenTwitter
{
	public void Follow() { Debug.Log("Twitter: follow"); }
}
