/*
 * Draws a rotated sign icon at the screen point of a unit's mid-height, with a drop icon just
 * above it. Updated works out the screen rect, rotation angle and pivot each frame, and OnGUI
 * draws from those values. Init supplies the textures, and both Init and Activated recompute
 * isEnable, so they can run in either order.
 */
using UnityEngine;

namespace ComponentEngine
{
    public sealed class PosSignComponent : DomeComponent, DomeInterface, DomeSceneUpdateEvent, DomeSceneRenderUIEvent
    {
        Texture2D signTex;
        Rect rect;
        Vector2 pivot;
        float angle;
        /// <summary>
        /// Half the controller height, so the marker tracks the middle of the unit.
        /// </summary>
        float fControllerHeight;
        Transform trans;
        bool isEnable;
        bool isDrawPosSian;
        bool isDeath;
        Texture2D dropTex;
        Rect dropRect;
        public PosSignComponent()
        {

        }

        public override void Activated()
        {
            DomeUnitCore entity = (DomeUnitCore)this.Entity;
            if (entity != null)
            {
                trans = entity.Transform;
                if (entity.Controller != null)
                {
                    fControllerHeight = entity.Controller.height * 0.5f;
                }
            }
            // The sign is 63 by 60, scaled by imageScaleX on both axes.
            rect = new Rect(0, 0, 63 * Utils.imageScaleX, 60 * Utils.imageScaleX);
            angle = 0;
            DomeComponentMeta.RegistryObject(this);
            isEnable = trans != null && signTex != null;
        }

        public void Init(Texture2D sign_tex, Texture2D drop_tex)
        {
            this.signTex = sign_tex;
            this.dropTex = drop_tex;
            isEnable = trans != null && signTex != null;
        }

        public override void Deactivated()
        {
            DomeComponentMeta.UnRegistryObject(this);
        }

        public bool IsDeath
        {
            set
            {
                isDeath = value;
            }
        }

        public void Updated(DomeSceneCore scene)
        {
            isDrawPosSian = false;
            if (!isDeath && isEnable)
            {
                if (Utils.GetWorldToScreenPoint(trans.position + Vector3.up * fControllerHeight, ref rect))
                {
                    isDrawPosSian = true;
                    // Vector2.Angle gives 0 to 180 degrees measured from the screen centre, with y
                    // flipped because GUI y grows downward. Points in the upper half are mapped to
                    // 360 minus that angle, so a point straight above centre gives 90 and then
                    // 270.
                    angle = Vector2.Angle(Vector2.right, new Vector2(rect.x - Screen.width * 0.5f, Screen.height * 0.5f - rect.y));
                    if (rect.y < Screen.height * 0.5f)
                    {
                        angle = 360f - angle;
                    }
                    pivot.x = rect.x + rect.width * 0.5f;
                    pivot.y = rect.y + rect.height * 0.5f;
                }
                dropRect = Utils.GetRect(42, 42, Camera.main, trans.position + Vector3.up * fControllerHeight);
                // GUI y grows downward, so subtracting half the height raises the drop icon.
                dropRect.y -= dropRect.height * 0.5f;
            }
        }

        public void OnGUI(DomeSceneCore scene)
        {
            if (isDrawPosSian)
            {
                Matrix4x4 oldM = GUI.matrix;
                // Rotates around the rect's centre; GUI.matrix is restored afterwards so later GUI
                // draws are not rotated.
                GUIUtility.RotateAroundPivot(angle, pivot);
                GUI.DrawTexture(rect, signTex);
                GUI.matrix = oldM;
            }
            if (!isDeath && this.dropTex != null)
            {
                GUI.DrawTexture(dropRect, dropTex);
            }
        }
    }
}
