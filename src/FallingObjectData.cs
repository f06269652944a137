/*
 * Pairs a prefab with an integer weight, serializable for the Unity inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class FallingObjectData
{
    public int weight;
    public GameObject prefab;
}
