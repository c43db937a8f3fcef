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
                string eventId = missionId;
                jo.Call("missionBegin", eventId);
            }
        }

        public void MissionComplete(string missionId)
        {
            AndroidJavaObject jo = DALDANOUtils.GetAndroidJavaObject();
            if (jo != null)
            {
                string eventId = missionId;
                jo.Call("missionComplete", eventId);
            }
        }

        public void MissionFail(string missionId, string reason)
        {
            AndroidJavaObject jo = DALDANOUtils.GetAndroidJavaObject();
            if (jo != null)
            {
                string eventId = missionId;
                jo.Call("missionFail", eventId,reason);
            }
        }

        public void CustomEvent(string eventId, Dictionary<string, string> eventData)
        {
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
        public EventDataPair[] eventData;

        public EventData(Dictionary<string, string> eventData)
        {
            this.eventData = new EventDataPair[eventData.Count];
            int i = 0;
            Dictionary<string, string>.Enumerator enumerator = eventData.GetEnumerator();
            while (enumerator.MoveNext())
            {
                EventDataPair pair = new EventDataPair();
                pair.key = enumerator.Current.Key;
                pair.value = enumerator.Current.Value;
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
