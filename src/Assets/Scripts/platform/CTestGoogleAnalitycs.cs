/*
 * Collects analytics events in memory. On dispatch, it writes each event to the log in the order
 * it was tracked, then logs one closing dispatch line. It uses no update loop, and both methods
 * report true.
 */
using System.Collections.Generic;

//--------------------------------------------------------------
public class CTestGoogleAnalitycs : CRelator, IGoogleAnalitycs
{
	//--------------------------------------------------------------
	private struct SEvent
	{
		public string category;
		public string action;
		public string label;
		public int value;
		
		//---
		public SEvent(string _category, string _action, string _label, int _value)
		{
			category = _category;
			action = _action;
			label = _label;
			value = _value;
		}
	}
	/// <summary>
	/// First-in, first-out queue: trackEvent appends at the end and dispatch removes from the
	/// front.
	/// </summary>
	private LinkedList<SEvent> events;

	//--------------------------------------------------------------
	public CTestGoogleAnalitycs()
	{
		events = new LinkedList<SEvent>();
	}

	//--------------------------------------------------------------
	public bool trackEvent(string category, string action, string label, int value)
	{
		events.AddLast(new SEvent(category, action, label, value));
		return true;
	}

	//--------------------------------------------------------------
	public bool dispatch()
	{
		// Empties the queue one event at a time. With no events queued, only the dispatch line is
		// logged.
		while(events.First != null)
		{
			Fwk.message("GAN: category '" + events.First.Value.category + "' action '" + events.First.Value.action + "' label '" + events.First.Value.label + "' value '" + events.First.Value.value + "'");
			events.RemoveFirst();
		}

		Fwk.message("GAN: dispatch");
		return true;
	}
}
