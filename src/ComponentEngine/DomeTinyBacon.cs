using UnityEngine;


namespace ComponentEngine
{
    /// <summary>
    /// Empty type with no members.
    /// </summary>
    public class DomeTinyBacon
    {     

    }
}
