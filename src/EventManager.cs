/*
 * Keeps a table from event name to a multicast delegate, so code can subscribe, unsubscribe and
 * broadcast by string name. Every method goes through the instance property. On first use it finds
 * an EventManager in the scene and creates that object's table, so listeners end up in the table
 * of the object that was found.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventManager : MonoBehaviour
{
    private Dictionary<string, System.Action<EventParam>> eventDictionary;
    private EventManager eventManager;
    public EventManager instance
    {
    	get
    	{
    		if(!eventManager)
    		{
    		    // When none exists, the error is logged and null is returned, and the dictionary
    		    // access in the caller then throws.
    		    eventManager = FindObjectOfType (typeof (EventManager)) as EventManager;
   				if (!eventManager) {
					Debug.LogError ("There needs to be one active EventManger script on a GameObject in your scene.");
				} else {
					eventManager.Init (); 
				}
		    }
		    return eventManager;
	    }
    }
    void Init (){
		if (eventDictionary == null){
			eventDictionary = new Dictionary<string, System.Action<EventParam>>();
		}
	}

    public void StartListening (string eventName, System.Action<EventParam> listener)
	{
		System.Action<EventParam> thisEvent;
		// On the first add for a name, combining with null yields a delegate holding just this
		// listener.
		if (instance.eventDictionary.TryGetValue (eventName, out thisEvent)) {
			thisEvent += listener;
			instance.eventDictionary [eventName] = thisEvent;
		} else {
			thisEvent += listener;
			instance.eventDictionary.Add (eventName, thisEvent);
		}
	}
	
	public void StopListening (string eventName, System.Action<EventParam> listener){
		// Returns without work when this object has never resolved its instance, so unsubscribing
		// never triggers the scene search.
		if (eventManager == null) return;

		System.Action<EventParam> thisEvent;
		if (instance.eventDictionary.TryGetValue (eventName, out thisEvent)) {
			thisEvent -= listener;
			instance.eventDictionary[eventName] = thisEvent;
		}
	}

	public   void TriggerEvent (string eventName, EventParam eventParam){
		System.Action<EventParam> thisEvent = null;
		if (instance.eventDictionary.TryGetValue (eventName, out thisEvent)) {
			// An entry whose listeners were all removed holds null, and triggering it does nothing.
			thisEvent?.Invoke(eventParam);
		}
	}



}
