/*
 * Declares an empty component type with no state or behaviour of its own.
 */
using UnityEngine;using System.Collections;using System.Collections.Generic;
namespace ComponentEngine
{
    public sealed class PlayerPartComponent : DomeComponent
    {
        public PlayerPartComponent()
        {

        }
    }
}
