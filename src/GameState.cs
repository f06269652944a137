using UnityEngine;

// Game State can be one of two flavors, for the sake of keeping code as
//  architecturally sound as possible, while still keeping the state enum
//  somewhat spartan.  I chose sping for the back half of the state because
//  menu selection will be simple, but we may want lots of different things
//  across Act and Challenge mode.
public enum GameState
{
  /// <summary>
  /// Menu states come first, and then play, game-over and menu states for each mode.
  /// </summary>
  Logos,    // Host all bumping and warning screens
  PreMenuInterstitial, // A notice from the adulty bits
  MainMenu, // Host just main meu things, like logo and "selects"
  GameOver,
  StoryMenu, // Aqusition of Act
  StoryPlay,
  InfinitePlay,
  InfiniteGameOver,
  ChallengeMenu, // Aquisition of Challenge
  ChallengePlay,
  ChallengeGameOver,
  /// <summary>
  /// Shown before endless play begins.
  /// </summary>
  PreInfiniteInterstitial
}

/// <summary>
/// Ability a bolt can carry; None means a plain bolt.
/// </summary>
public enum PowerupType
{
  None,
  Explode,
  Looping,
  Chain
  
}
