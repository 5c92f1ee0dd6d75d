/*
 * Holds one scene event's id, type, state, activation time and follow-up names copied from an
 * EventSync, and adds a trigger component when the sync gives a positive radius. SetModel attaches
 * the scene Transform and applies the stored state to it at once. SetStatus records the state and
 * shows or hides that object. Trigger marks the event inactive, passes its type and next-partition
 * names to DomeSceneCore, then applies the state.
 */
using System;
using UnityEngine;

namespace ComponentEngine
{
    /// <summary>
    /// 事件核心对像, 管理场景中一个事件对象的核心数据和状态
    /// </summary>
    public class EventCore : DomeComponentManager
    {
        private bool isActived = false;
        public int iEventId;    /// 事件全局ID
        private EEventType eventType;
        public EEventStatus iState;
        public int iActiveTime;
        public bool isBornMonster;
        private Transform trans;
        public string strNextPartition;
        public string strNextConvey;


        public EventCore(EventSync sync)
        {
            this.iEventId = sync.iEventId;
            this.eventType = sync.eventType;
            this.iState = sync.iState;
            this.iActiveTime = sync.iActiveTime;
            this.isBornMonster = sync.isBornMonster;
            this.strNextPartition = sync.strNextPartition;
            this.strNextConvey = sync.strNextConvey;
            if (sync.fTriggerRadius > 0)
            { 
                // Only a positive trigger radius creates a trigger component.
                this.AddComponent<EventTriggerComponent>().Init(sync.strTriggerParms, sync.fTriggerRadius);
            }
        }

        /// <summary>
        /// Destroys the model's GameObject, if one was attached, before the base cleanup.
        /// </summary>
        public override void Del()
        {
            if (trans != null)
            {
                GameObject.Destroy(trans.gameObject);
            }
            base.Del();
        }


        public Transform Transform
        {
            get { return trans; }
        }

        public Vector3 currPosition
        {
            // Valid only after SetModel; before that trans is null.
            get { return trans.position; }
        }

        public void SetModel(Transform trans)
        {
            this.trans = trans;
            this.SetStatus(this.iState, this.iActiveTime);
        }

        public void SetStatus(EEventStatus status,int activeTime)
        {
            this.iState = status;
            this.iActiveTime = activeTime;

            // The state is kept even without a model, and SetModel applies it later.
            if (trans == null)
                return;
            // Only EActive shows the model; EDel and EUnActive hide it, and any other state leaves
            // the active flag unchanged.
            switch (this.iState)
            { 
                case EEventStatus.EActive:
                    trans.gameObject.SetActive(true);
                    break;
                case EEventStatus.EDel:
                    trans.gameObject.SetActive(false);
                    break;
                case EEventStatus.EUnActive:
                    trans.gameObject.SetActive(false);
                    break;
            }
        }

        public void Trigger()
        {
            this.iState = EEventStatus.EUnActive;
            // strNextPartition must be non-null; "a|b" becomes the names "a" and "b". The active
            // time is then reset to -1.
            DomeSceneCore.Instance.EventTriggerDelegate(eventType, strNextPartition.Split('|'));
            this.SetStatus(this.iState, -1);
        }
    }
}
