/// <summary>
/// Categories a sound is played under; first-stage hit clips use Other.
/// </summary>
public enum SoundType
{
  Background,
  PlayerMovement,
  Other
};
