// Stand-in for the rating-dialog plug-in, a device's dialog: askToRate writes the dialog as a
// "rate" line unless "don't ask again" was pressed before, or "remind me later" less than the delay
// ago. The host presses a button for the person, which raises that button's listener event; Rate
// opens the app's store page.
using System;
using UnityEngine;

public static class RateMeListener
{
	public static event Action OnRateClickedEvent;
	public static event Action OnRemindMeClickedEvent;
	public static event Action OnCancelClickedEvent;

	internal static void Raise(string button) {
		Action e = button == "rate" ? OnRateClickedEvent : button == "remind" ? OnRemindMeClickedEvent : OnCancelClickedEvent;
		if (e != null) e();
	}

	internal static void Reset() {
		OnRateClickedEvent = OnRemindMeClickedEvent = OnCancelClickedEvent = null;
	}
}

public static class RateMe
{
	static TimeSpan delay;
	static float remindAt = -1f;
	static bool never;
	static string openFor;

	public static bool IsOpen { get { return openFor != null; } }

	public static void setRemindMeDelay(TimeSpan remindMeDelay) { delay = remindMeDelay; }

	public static void askToRate(string appId, string title, string message, string rate, string remind, string cancel) {
		if (never || openFor != null || (remindAt >= 0f && Engine.RealTime < remindAt)) return;
		openFor = appId;
		Engine.Write("rate " + title + " | " + message + " | " + rate + " / " + remind + " / " + cancel);
	}

	// The person's answer to the open dialog: rate, remind or cancel.
	public static void Answer(string button) {
		string appId = openFor;
		openFor = null;
		if (button == "rate") Application.OpenURL("market://details?id=" + appId);
		else if (button == "remind") remindAt = Engine.RealTime + (float)delay.TotalSeconds;
		else never = true;
		RateMeListener.Raise(button);
	}

	internal static void Reset() {
		delay = TimeSpan.Zero;
		remindAt = -1f;
		never = false;
		openFor = null;
		RateMeListener.Reset();
	}
}
