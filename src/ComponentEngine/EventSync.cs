/*
 * A data record for one scene event: its id, status and activation time, its spawn transform,
 * model name, event type with trigger parameters and radius, and the next partition and convey
 * targets.
 */
using UnityEngine;
using ComponentEngine;


namespace ComponentEngine
{
    public class EventSync
    {
        public int iEventId;
        public EEventStatus iState;
        public int iActiveTime;

        public Vector3 bornPos;
        public Vector3 bornDir;
        public Vector3 scale;
        public bool isBornMonster;
        public float fDuration;
        public bool isBossWarning;

        public string strModel;
        public EEventType eventType;
        public string strTriggerParms;
        public string strNextPartition;
        public string strNextConvey;
        public float fTriggerRadius;
    }
}
