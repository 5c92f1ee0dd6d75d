/*
 * Instantiates the loaded model for one scene event at its spawn position, rotation and scale,
 * names it after the event id, and gives it to the scene core for that id.
 */
using UnityEngine;
using ComponentEngine;

namespace ComponentEngine
{
    public class EventAssetEvent : IAssetEvent
    {
        public int iEventId;
        public Vector3 scale;
        public Vector3 bornDir;
        public Vector3 bornPos;

        public EventAssetEvent(string file_name)
            : base(file_name)
        {

        }

        public override bool OnAssetLoad(Asset asset)
        {
            var obj = (GameObject)GameObject.Instantiate(asset.main_asset);
            obj.name = string.Format("SceneEvent:{0}", iEventId);
            obj.transform.position = bornPos;
            obj.transform.localEulerAngles = bornDir;
            obj.transform.localScale = scale;

            DomeSceneCore.Instance.SetSceneEventModel(iEventId, obj);

            return true;
        }

        /// <summary>
        /// If the load fails, an empty object named the same way is still registered at the spawn
        /// position, so the event id always gets an object. Rotation and scale stay at their
        /// defaults.
        /// </summary>
        public override void OnAssetLoadFailed(string error)
        {
            var obj = new GameObject(string.Format("SceneEvent:{0}", iEventId));
            obj.transform.position = bornPos; 

            DomeSceneCore.Instance.SetSceneEventModel(iEventId, obj);
        }
    }
}
