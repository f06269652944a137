/*
 * EventArgs subclass carrying one float, GravityChange, set by the constructor and writable
 * afterwards.
 */
using System;
using UnityEngine;

public class GravityUpdateEventArgs : System.EventArgs
{
    public GravityUpdateEventArgs(float gravityChange)
    {
        GravityChange = gravityChange;
    }

    public float GravityChange { get; set; }
}
