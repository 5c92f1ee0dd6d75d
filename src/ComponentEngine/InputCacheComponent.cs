/*
 * Keeps recent inputs in arrival order and drops each one once it falls more than
 * REMOVE_INPUT_FRAME frames behind the scene's frame counter. The component registers with
 * DomeComponentMeta in its constructor and unregisters in Deactivated.
 */
namespace ComponentEngine
{
    using System.Collections.Generic;
    using UnityEngine;

    public class InputCache
    {
        public InputType Type;
        public int iRole;
        public int iCurrFrameNumber;
        public int iAttackNumber;
        public int iSkillId;
        public byte skillType;
        public Vector3 goalPos;
        public Vector3 startMovePos;
        public Vector3 endMovePos;
        public EMoveType iMoveType;
        public bool hadSync = false;
        public bool isAiAction = false;
    }

    public sealed class InputCacheComponent : DomeComponent, DomeInterface, DomeSceneFixedUpdateEvent
    {
        public LinkedList<InputCache> inputCache;

        public InputCacheComponent() :base()
        {
            inputCache = new LinkedList<InputCache>();

            DomeComponentMeta.RegistryObject(this);
        }

        public void Enqueue(InputCache input)
        {
            inputCache.AddLast(input);
        }

        private const int REMOVE_INPUT_FRAME = 10;

        public override void Deactivated()
        {
            base.Deactivated();
            DomeComponentMeta.UnRegistryObject(this);
        }

        public void FixedUpdated(DomeSceneCore scene)
        {
            LinkedListNode<InputCache> node = inputCache.First;
            while (node != null)
            {
                // The test is strictly greater: at frame 25 an input stamped 14 (11 behind) is
                // removed, while one stamped 15 (10 behind) stays.
                if(scene.iCurrSelfFrameNumber - node.Value.iCurrFrameNumber > REMOVE_INPUT_FRAME)
                {
                    // Next is read before Remove, because removing a node detaches it from the
                    // list.
                    LinkedListNode<InputCache> oldnode = node;
                    node = node.Next;
                    inputCache.Remove(oldnode);
                }

                else
                {
                    node = node.Next;
                }
            }
        }
    }
}
