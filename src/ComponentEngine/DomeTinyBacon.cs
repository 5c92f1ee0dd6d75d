using UnityEngine;


namespace ComponentEngine
{
    /// <summary>
    /// A task the scene runs at a later frame (DomeSceneCore.ForkAfter).
    /// </summary>
    public class DomeTinyBacon
    {     
        public virtual void Baked(DomeSceneCore scene, int depth)
        {
        }
    }
}
