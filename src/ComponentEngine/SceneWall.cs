/*
 * Keeps a scene wall or door whose visible parts follow its event status, and the loader that
 * places its model. SceneWallAssetEvent instantiates the loaded asset at the spawn transform and
 * passes it, with the status and activation frame, to the scene core's SetSceneBlockModel. A
 * failed load registers nothing. Until SetModel has run, SetStatus only records the status,
 * because the animator and child parts are still null.
 */
using ComponentEngine;
using UnityEngine;
namespace ComponentEngine
{
    public class Colobj
    {

    }
    public class SceneWall
    {
        /// <summary>
        /// Defaults to unit scale; the other transform fields default to zero.
        /// </summary>
        public Vector3 scale = new Vector3(1, 1, 1);
        public int iEventId;
        public int iEnableEvent;
        public int iFinishEvent;
        public string strModel;
        public Vector3 dir;
        public Vector3 bornPos;
        public bool isDouble;
        public GameObject model;
        private Transform front_model;
        private Transform back_model;
        private Animator animator;
        private EEventStatus iStatus;


        public void SetModel(GameObject mode)
        {
            Layers.SetLayer(mode, 2);
            model = mode;

        // 开门动画
        animator = model.GetComponent<Animator>();

            if (model != null)
            {
                // Finds the two child parts by name. Either may be missing, and SetActive checks
                // each one for null.
                front_model = model.transform.FindChild("qian");
                back_model = model.transform.FindChild("huo");
            }
        }
        public void SetStatus(EEventStatus status, int activeTime)
        {
            // Deletion is final: once the status is EDel, every later status change is ignored.
            if (iStatus == EEventStatus.EDel)
            {
                return;
            }
            iStatus = status;
            // EActive opens the wall, and EDel and EUnActive both close it. Any other status value
            // is stored without changing the model.
            switch (status)
            {
                case EEventStatus.EActive:
                    SetActive(true);
                    break;
                case EEventStatus.EDel:
                    SetActive(false);
                    break;
                case EEventStatus.EUnActive:
                    SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Sets the animator's "Open" flag and switches the child parts. A double wall shows or
        /// hides both parts together. A single wall, when active, hides the front part and shows
        /// the back part. When inactive, it hides both.
        /// </summary>
        private void SetActive(bool active)
        {
            // 开门动画
            if (animator)
                animator.SetBool("Open", active);

            if (isDouble)
            {
                if (front_model != null)
                {
                    front_model.gameObject.SetActive(active);
                }

                if (back_model != null)
                {
                    back_model.gameObject.SetActive(active);
    
                      
                }
            }
            else
            {
                // Example for a single wall: active gives front off and back on, and inactive
                // gives front off and back off.
                if (active)
                {
                    if (front_model != null)
                    {
                        front_model.gameObject.SetActive(false);
                    }
                    if (back_model != null)
                    {
                        back_model.gameObject.SetActive(active);
                    }
                }
                else
                {
                    if (front_model != null)
                    {
                        front_model.gameObject.SetActive(active);
                    }
                    if (back_model != null)
                    {
                        back_model.gameObject.SetActive(active);
                    }
                }

            }
        }

    }

    public class SceneWallAssetEvent : IAssetEvent
    {
        public int iEventId;
        public EEventStatus state;
        public int iActiveFrame;
        public Vector3 scale;

        public Vector3 bornDir;
        public Vector3 bornPos;
        public bool isDouble;
        public string strModelName;

        public SceneWallAssetEvent(string file_name)
            : base(file_name)
        {

        }

        public override bool OnAssetLoad(Asset asset)
        {
            var obj = (GameObject)GameObject.Instantiate(asset.main_asset);

            obj.transform.position = bornPos;

            obj.transform.localEulerAngles = bornDir;

            obj.transform.localScale = scale;

            DomeSceneCore.Instance.SetSceneBlockModel(iEventId, obj, state, iActiveFrame);

            return true;
        }
        /// <summary>
        /// A failed load leaves the event without a block model.
        /// </summary>
        public override void OnAssetLoadFailed(string error)
        {
        }
    }
}
