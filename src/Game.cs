/*
 * Sends GET requests to a fixed server address with the caller's text appended. Each result
 * becomes an EventParam tagged "SUCCESS" with the response body, or "FAILED" with null data. It is
 * broadcast through the inherited TriggerEvent under "SERVER_RESPONSE", so listeners registered
 * for that name receive it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class GetUserData  {
	public string request;
	public string fbId;
	public string tableName;
}




public class HTTPCommunication : EventManager
{
	public EventHandler<EventArgs> OnServerResponse;

	private string serverURL = "http://games-api.example:8000/CasualGamesAPI/GameApiServlet?jsonString=";
	
   void Start ()
  {
   }



   public void callServer(string url){
   	Debug.Log("callser "+url);
   	// The argument is concatenated as is, so it must already be in the form the query string
   	// expects.
   	StartCoroutine(GetText(serverURL+url));
   }

IEnumerator GetText(string url) {
        using (UnityWebRequest www = UnityWebRequest.Get(url)) {
            yield return www.SendWebRequest();
            EventParam eventParam = default(EventParam);
            if (www.isNetworkError || www.isHttpError) {
                Debug.Log(www.error);
                eventParam.type = "FAILED";
                eventParam.data = null;

            }
            else {
            	eventParam.type = "SUCCESS";
                eventParam.data = www.downloadHandler.text;
                Debug.Log(www.downloadHandler.text);
            	

            	}
            TriggerEvent("SERVER_RESPONSE",eventParam);
        	}

        	
    }
}
