/*
 * Serializable record holding a library name plus optional and open flags.
 */
using System;

[Serializable]
public class ISD_Lib
{
    public string Name;
    public bool IsOptional;
    public bool IsOpen = true;
}
