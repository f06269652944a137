/*
 * Holds a terrain piece's sprite and its ground and trigger edge points, copied into its own
 * arrays from colliders.
 */
using System;
using UnityEngine;

namespace SniperSquirrel.RandomTerrain
{
  internal class TerrainPieceData
  {
    public Sprite sprite;
    public Vector2[] groundPoints;
    public Vector2[] triggerPoints;
    /// <summary>
    /// Leaves the sprite and the points unset.
    /// </summary>
    public TerrainPieceData() {}

    /// <summary>
    /// Copies both point sets as they are; the trigger collider is the first argument.
    /// </summary>
    public TerrainPieceData(Sprite sprite, 
                            EdgeCollider2D triggerCollider,
                            EdgeCollider2D groundCollider)
    {
      this.sprite = sprite;
      groundPoints = new Vector2[groundCollider.pointCount];
      groundCollider.points.CopyTo(groundPoints,0);
      triggerPoints = new Vector2[triggerCollider.pointCount];
      triggerCollider.points.CopyTo(triggerPoints,0);
    }

    /// <summary>
    /// Derives the ground edge by raising every trigger point by groundOffset on y. With an offset
    /// of 8, (3, -1) becomes (3, 7); a negative offset lowers it instead.
    /// </summary>
    public TerrainPieceData(Sprite sprite, 
                            EdgeCollider2D triggerCollider,
                            int groundOffset)
    {
      this.sprite = sprite;
      triggerPoints = new Vector2[triggerCollider.pointCount];
      triggerCollider.points.CopyTo(triggerPoints,0);
      groundPoints = new Vector2[triggerPoints.Length];
      for (int i = 0; i < groundPoints.Length; i++)
      {
        groundPoints[i] = triggerPoints [i] + 
          (groundOffset * Vector2.up);
      }
    }
  }
}
