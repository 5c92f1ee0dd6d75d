/*
 * Declares UnitScript and UnitState, two empty classes with only parameterless constructors.
 */
using UnityEngine;

public class UnitScript
{
    public UnitScript()
    {

    }
}

public class UnitState
{
    public UnitState()
    {

    }
}
