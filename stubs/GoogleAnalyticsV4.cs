// Plain stand-in for the Google Analytics plug-in: each hit is logged, none leaves this machine.
using System;
using UnityEngine;

public class EventHitBuilder
{
	string category, action, label;
	long value;
	public EventHitBuilder SetEventCategory(string category) { this.category = category; return this; }
	public EventHitBuilder SetEventAction(string action) { this.action = action; return this; }
	public EventHitBuilder SetEventLabel(string label) { this.label = label; return this; }
	public EventHitBuilder SetEventValue(long value) { this.value = value; return this; }
	public EventHitBuilder Validate() => string.IsNullOrEmpty(category) || string.IsNullOrEmpty(action) ? null : this;
	public override string ToString() => $"category={category} action={action} label={label} value={value}";
}

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public void StartSession() => Debug.Log("GA session start");
	public void LogScreen(string title) => Debug.Log("GA screen " + title);
	public void LogEvent(EventHitBuilder builder) => Debug.Log("GA event " + (builder ?? throw new ArgumentNullException(nameof(builder))));
}
