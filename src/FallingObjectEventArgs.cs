/*
 * Empty EventArgs subclass that carries no data beyond the event itself.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using LansaDex.Utility;

public class FallingObjectEventArgs : System.EventArgs 
{
    public FallingObjectEventArgs()
    {
    }
}
