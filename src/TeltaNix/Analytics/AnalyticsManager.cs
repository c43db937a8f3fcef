/*
 * Forwards mission events and custom analytics events to a native Android object, calling its
 * methods by name. Each call does nothing when DALDANOUtils returns no Java object. CustomEvent
 * first turns its dictionary into JSON through the serializable EventData wrapper.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TeltaNix.Analytics
{
    public class AnalyticsManager :MonoBehaviour
    {
        public void MissionBegin(string missionId)
        {
            AndroidJavaObject jo = DALDANOUtils.GetAndroidJavaObject();
            if (jo != null)
            {
                jo.Call("missionBegin", missionId);
            }
        }

        public void MissionComplete(string missionId)
        {
            AndroidJavaObject jo = DALDANOUtils.GetAndroidJavaObject();
            if (jo != null)
            {
                jo.Call("missionComplete", missionId);
            }
        }

        public void MissionFail(string missionId, string reason)
        {
            AndroidJavaObject jo = DALDANOUtils.GetAndroidJavaObject();
            if (jo != null)
            {
                jo.Call("missionFail", missionId,reason);
            }
        }

        public void CustomEvent(string eventId, Dictionary<string, string> eventData)
        {
            // JsonUtility cannot serialize a Dictionary, so the entries are copied into an array;
            // for example, {adType: Banner} becomes
            // {"eventData":[{"key":"adType","value":"Banner"}]}.
            string sjson = JsonUtility.ToJson(new EventData(eventData));
            AndroidJavaObject jo = DALDANOUtils.GetAndroidJavaObject();
            if (jo != null)
            {
                jo.Call("customEvent", eventId, sjson);
            }
        }
    }

    [System.Serializable]
    public class EventData
    {
        /// <summary>
        /// The public field names are the keys JsonUtility writes into the JSON.
        /// </summary>
        public EventDataPair[] eventData;

        public EventData(Dictionary<string, string> eventData)
        {
            // The array is sized by Count and filled in enumeration order; an empty dictionary
            // gives an empty array.
            this.eventData = new EventDataPair[eventData.Count];
            int i = 0;
            foreach (KeyValuePair<string, string> entry in eventData)
            {
                EventDataPair pair = new EventDataPair();
                pair.key = entry.Key;
                pair.value = entry.Value;
                this.eventData[i++] = pair;
            }
        }
    }

    [System.Serializable]
    public class EventDataPair
    {
        public string key;
        public string value;
    }
}
