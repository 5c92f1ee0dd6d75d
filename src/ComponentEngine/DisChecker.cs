/*
 * A trigger sphere that reports units entering or leaving it to a callback. Awake adds the trigger
 * SphereCollider and sets the layer. Init must then set the mode, centre, radius, callback and
 * event id before contacts are reported.
 */
using UnityEngine;

namespace ComponentEngine
{
    //此碰撞盒用在镜头切换、提示显示（玩家碰撞）、巡逻（如果怪物继承此脚本即为巡逻）
    public class DisChecker : MonoBehaviour
    {
        public const int EVENT_UI_DISPLAY = 10001; //玩家碰到提示的ai
        public const int EVENT_PLAYER_BODY_DISPLAY = 10002;//玩家进去 事件触发
        public const int EVENT_OTHER_BODY_DISPLAY = 10003;//其他单位进去 事件触发
        public const int EVENT_UNIT_LEAVE_DISPLAY = 10004;//单位离开 事件触发
        ECheckerModel checkModel;
        SphereCollider spCollider;
        DomeChangeEvent unitChangeEvent;
        int event_id = -1;

        void Awake()
        {
            spCollider = gameObject.AddComponent<SphereCollider>();
            spCollider.isTrigger = true;
            // Moves the whole GameObject onto LAYER_DISCHECKER, so trigger contacts follow that
            // layer's collision matrix.
            gameObject.layer = Layers.LAYER_DISCHECKER;
        }

        /// <summary>
        /// Ignored if called before Awake has created the collider.
        /// </summary>
        public void SetTriggerRadius(float radius)
        {
            if (spCollider != null)
            {
                spCollider.radius = radius;
            }
        }

        /// <summary>
        /// Must run after Awake, which creates spCollider. EEntrance reports only entries and EExit
        /// only exits; a mode that is neither reports both. event_id defaults to -1 and is passed
        /// back with every report.
        /// </summary>
        public void Init(ECheckerModel model, float radius, Vector3 center, DomeChangeEvent changeEvent, int event_id = -1)//model:Exit,Entrance
        {
            checkModel = model;

            spCollider.center = center;
            spCollider.radius = radius;

            unitChangeEvent = changeEvent;
            this.event_id = event_id;
        }

		void OnTriggerEnter(Collider other)
		{
			if (checkModel == ECheckerModel.EExit || other.gameObject == null) 
			{
				return;
			}

			if (unitChangeEvent != null)
			{
				// true marks an entry; the unit comes from the scene's lookup by GameObject.
				unitChangeEvent(true, DomeSceneCore.Instance.GetUnitByGameObject(other.gameObject), event_id);
			}
		}

		void OnTriggerExit(Collider other)
		{
			if (checkModel == ECheckerModel.EEntrance || other.gameObject == null) 
			{
				return;
			}
			if (unitChangeEvent != null)
			{
				unitChangeEvent(false, DomeSceneCore.Instance.GetUnitByGameObject(other.gameObject), event_id);
			}
		}
    }
}
