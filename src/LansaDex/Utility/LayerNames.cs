/*
 * Holds the explosion-bit and structure layer names as string constants.
 */
using UnityEngine;

namespace LansaDex.Utility
{
  public struct LayerNames
  {
    public const string ExplosionBit = "explosion_bit";

    public const string Structure = "structure";
  }
}
