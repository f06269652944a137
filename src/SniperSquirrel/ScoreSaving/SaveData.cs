using System; // for the NonSerialized attribute
using System.Collections.Generic;

namespace SniperSquirrel.ScoreSaving
{
  /// <summary>
  /// Root object of the save file, holding 20 level slots per act, 20 challenge slots and one
  /// endless-mode record.
  /// </summary>
  [Serializable]
  internal class SaveData
  {
    public Dictionary<int,ScoreData> Act01ScoreData = new Dictionary<int, ScoreData>();
    public Dictionary<int,ScoreData> Act02ScoreData = new Dictionary<int, ScoreData>();
    public Dictionary<int,ScoreData> Act03ScoreData = new Dictionary<int, ScoreData>();
    /// <summary>
    /// Challenge slots are indexed by number minus one, so all 20 must exist before
    /// SetChallengeScore is called.
    /// </summary>
    public List<ScoreData> ChallengeScoreData = new List<ScoreData>(20);
    public ScoreData InfiniteScoreData = new ScoreData();

    public SaveData()
    {
      Act01ScoreData = new Dictionary<int, ScoreData>();
      Act02ScoreData = new Dictionary<int, ScoreData>();
      Act03ScoreData = new Dictionary<int, ScoreData>();
      for (int i = 0; i < 20; i++)
      {
        // For challenge mode, we have to prepopulate out array.
        ChallengeScoreData.Add(new ScoreData());
        // For Act's we use the population of a dictionary for the sake of
        // fast look up by level number
        Act01ScoreData[i] = new ScoreData();
        // Only keys 0 to 19 exist; looking up any other level number throws.
        Act02ScoreData[i] = new ScoreData();
        Act03ScoreData[i] = new ScoreData();
      }

      InfiniteScoreData = new ScoreData();
    }
  }
}
