/*
 * Serializable score record for one level, challenge or infinite run. SaveManager keeps the best
 * value of each field and treats a TimeToComplete of 0 as a slot never completed.
 */
using UnityEngine;
using System; // for the NonSerialized attribute

namespace SniperSquirrel.ScoreSaving
{
  [Serializable]
  public class ScoreData
  {
    public int Points;
    public float TimeToComplete;
    public int TimeBonuses;
    public int BoltsUsed;
    public int Acorns;
    
    public ScoreData(ScoreData orig)
    {
      Points = orig.Points;
      TimeToComplete = orig.TimeToComplete;
      BoltsUsed = orig.BoltsUsed;
      Acorns = orig.Acorns;
      TimeBonuses = orig.TimeBonuses;
    }
    
    public ScoreData()
    {
      Points = 0;
      TimeToComplete = 0.0f;
      BoltsUsed = 0;
      Acorns = 0;
      TimeBonuses = 0;
    }

    /// <summary>
    /// Zeroing TimeToComplete returns the record to that never-completed state.
    /// </summary>
    public void Reset()
    {
      Points = 0;
      TimeToComplete = 0.0f;
      BoltsUsed = 0;
      Acorns = 0;
      TimeBonuses = 0;
    }

  }
}
