/*
 * Gives a falling object a visible first stage. While it still has health, a bolt hit swaps in an
 * interior sprite, plays a clip, awards points with floating score text and spawns scaled
 * particles. Start caches the original sprite and hooks both handlers onto the base class events,
 * so hits are handled only after Start has run. Update and the destroy handler put the original
 * sprite back.
 */
using SniperSquirrel.ScoreSaving;
using LansaDex.Utility;
using UnityEngine;

namespace SniperSquirrel.FallingObject
{
  public class FallingObjectTwoStage : FallingObjectBase
  {

    public Sprite InteriorSprite;
    public GameObject FirstStageParticleSystem;
    public AudioClip FirstStageClip;

    public int PointsOnFirstHit = 100;

    private FallingObjectHitEventHandler _avoidHitHandler;
    
    private Sprite _origSprite;
    
    void Start()
    {
      _avoidHitHandler = new FallingObjectHitEventHandler(avoidHitByBolt);
      _origSprite = (renderer as SpriteRenderer).sprite;
      BoxHitByBolt += _avoidHitHandler;
      BoxDestroy += twoStageDie;
    }

    void Update()
    {
      // Health above 1 means the interior sprite should not show yet, so a swapped sprite is
      // reverted each frame.
      if ((Health > 1) && 
          ((renderer as SpriteRenderer).sprite != _origSprite))
      {
          (renderer as SpriteRenderer).sprite = _origSprite;
      }
    }

    private void twoStageDie(object sender, FallingObjectEventArgs e)
    {
      (renderer as SpriteRenderer).sprite = _origSprite;
    }

    private void avoidHitByBolt(object sender, FallingObjectHitEventArgs e)
    {
      if (Health >= 1)
      {
        if (InteriorSprite != null)
        {
          (renderer as SpriteRenderer).sprite = InteriorSprite;
        }
        GameManager.Instance.AudioManager.PlaySound(SoundType.Other, FirstStageClip);
        GameManager.Instance.IncrementPoints(PointsOnFirstHit);
        // The format gives +100 for 100, -50 for -50 and 0 for 0.
        GameManager.Instance.ShowScoreText(transform.position, PointsOnFirstHit.ToString("+#;-#;0"), new Color(1.0f,1.0f,0.0f));
        
        if (FirstStageParticleSystem != null)
        {
          GameObject particles =
            ((GameObject)Instantiate(FirstStageParticleSystem,
                                     transform.position, 
                                     Quaternion.identity));
          particles.particleSystem.startSize*= GameManager.Instance.ObjectScale.y;
          particles.particleSystem.startSpeed*= GameManager.Instance.ObjectScale.y;
          particles.particleSystem.Play();
          // Particles are removed half a second after their system's duration ends.
          Destroy(particles, particles.particleSystem.duration + 0.500f);
        }
      }
    }
  }
}
