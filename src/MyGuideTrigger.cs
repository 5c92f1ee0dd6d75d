/*
 * Holds a guide's trigger type and its first parameter, still as text.
 */
using System;

public class MyGuideTrigger
{
    public MyGuide.ETrigger Type;
    public string Fir_parm;
}
