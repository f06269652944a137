/*
 * EventArgs subclass holding the GameObject passed to its constructor, exposed through a settable
 * HitByGameObject property.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using LansaDex.Utility;

public class FallingObjectHitEventArgs : System.EventArgs
{
    public FallingObjectHitEventArgs(GameObject hitByGameObject)
    {
        HitByGameObject = hitByGameObject;
    }

    public GameObject HitByGameObject { get; set; }
}
