using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;
using fastJSON;
using SniperSquirrel.ScoreSaving;

namespace SniperSquirrel.ScoreSaving
{
  /// <summary>
  /// Loads, holds and writes the save file, and keeps only the best result per slot.
  /// </summary>
  public class SaveManager
  {
    private string _filePath;
    private SaveData _saveData;
    private JSONParameters _jsonParam;
    
    public SaveManager() : this(true)
    {
    }

    public SaveManager(bool doLoad)
    {
      _filePath = Application.persistentDataPath + "/sniperSave.json";
      _jsonParam = new JSONParameters();
      // Fields marked NonSerialized are left out of the JSON.
      _jsonParam.IgnoreAttributes.Add(typeof(NonSerializedAttribute));
      _jsonParam.SerializeNullValues = false;

      if (doLoad)
        Load();
      else
        _saveData = new SaveData();
    }
    
    public void Load()
    {
      SaveData loadedData = null;
      // Read the file out
      if (File.Exists(_filePath))
      {
        try
        {
          using (FileStream saveGame = File.OpenRead(_filePath))
          {
            using (StreamReader saveReader = new StreamReader(saveGame))
            {
              String json = saveReader.ReadToEnd();
              // A corrupt or unreadable file is logged, and a fresh SaveData replaces it below.
              loadedData = JSON.ToObject<SaveData>(json, _jsonParam);
            }
          }
        }
        catch (Exception e)
        {
          Debug.LogError("Unable to load data");
          Debug.LogException(e);
        }
      }

      // When all else fails, create one
      if (loadedData == null)
      {
        loadedData = new SaveData();
      }
      _saveData = loadedData;
    }
    
    public void Save()
    {
      try
      {
        // File.Create overwrites the whole file, so every save rewrites everything.
        using (FileStream saveGame = File.Create(_filePath))
        {
          using (StreamWriter saveWriter = new StreamWriter(saveGame))
          {
            String json = JSON.ToNiceJSON(_saveData, _jsonParam);
            saveWriter.Write(json);
          }
        }
      }
      catch (Exception e)
      {
        Debug.LogError("Unable to save data");
        Debug.LogException(e);
      }
    }

    /// <summary>
    /// Writes the empty data to disk and reloads it, so memory matches the file.
    /// </summary>
    public void ResetSave()
    {
      _saveData = new SaveData();
      Save();
      Load();
    }
    
    #region Retrieve Save Data
    
    public Dictionary<int, ScoreData> Act01Scores
    {
      get
      {
        return _saveData.Act01ScoreData;
      }
    }
    public Dictionary<int, ScoreData> Act02Scores
    {
      get
      {
        return _saveData.Act02ScoreData;
      }
    }
    public Dictionary<int, ScoreData> Act03Scores
    {
      get
      {
        return _saveData.Act03ScoreData;
      }
    }
    
    
    /// <summary>
    /// Sets the act score.
    /// </summary>
    /// <param name="score">
    /// A <see cref="ScoreData"/>
    /// </param>
    /// <param name="actNum">
    /// A <see cref="System.Int32"/>
    /// </param>
    /// <param name="lvlNum">
    /// A <see cref="System.Int32"/>
    /// </param>
    public void SetActScore(ScoreData score, int actNum, int lvlNum)
    {
      // Level numbers are used as dictionary keys directly, so 0 to 19 are valid here.
      ScoreData orig = null;
      bool skipSave = false;
      switch (actNum)
      {
        case 1:
          orig = _saveData.Act01ScoreData[lvlNum];
        break;
        case 2:
          orig = _saveData.Act02ScoreData[lvlNum];
        break;
        case 3:
          orig = _saveData.Act03ScoreData[lvlNum];
        break;
        default:
          Debug.LogError("Invalid Act number when trying to save Act Scores");
          // An invalid act sets the flag that skips both the comparison and the save.
          skipSave = true;
        break;
      }
      if (!skipSave && 
          compareAndUpdateScore(orig, score))
      {
          Save();
      }
    }
    

    public List<ScoreData> ChallengeScores
    {
      get
      {
        return _saveData.ChallengeScoreData;
      }
    }
    
    public void SetChallengeScore(ScoreData score, int challengeNum)
    {
      // challengeNum starts at 1, so 1 to 20 map to indexes 0 to 19.
      ScoreData orig = _saveData.ChallengeScoreData[challengeNum-1];
      if (compareAndUpdateScore(orig, score))
      {
          Save();
      }
    }
    public ScoreData InfiniteScore
    {
      get
      {
        return _saveData.InfiniteScoreData;
      }
    }
    
    public void SetInfiniteScore(ScoreData score)
    {
      ScoreData orig = _saveData.InfiniteScoreData;
      if (compareAndUpdateScore(orig, score, true))
      {
          Save();
      }
    }

    /// <summary>
    /// Compares the high score to the player's score and updates the high
    /// score if it is warranted.  Note: Don't use this method in infinite
    /// mode.
    /// </summary>
    /// <returns>
    /// A <see cref="System.Boolean"/> whether or not the high score was
    ///  modified.
    /// </returns>
    /// <param name="highScore">
    /// A <see cref="ScoreData"/> the high score
    /// </param>
    /// <param name="playerScore">
    /// A <see cref="ScoreData"/> the player's score to compare
    /// </param>
    private bool compareAndUpdateScore(ScoreData highScore, ScoreData playerScore)
    {
      return compareAndUpdateScore(highScore, playerScore, false);
    }
    /// <summary>
    /// Updates each field on its own, so the stored record can mix the best values from different
    /// runs.
    /// </summary>
    private bool compareAndUpdateScore(ScoreData highScore, 
                                       ScoreData playerScore,
                                       bool infiniteMode)
    {
      bool modified = false;
      // A slot with no time yet has never been completed, so its zero time and bolts don't count.
      bool isFresh = highScore.TimeToComplete == 0;
      // Always interested in more points
      if (highScore.Points < playerScore.Points)
      {
        highScore.Points = playerScore.Points;
        modified = true;
      }
      // In normal mods we're interested in the lowest numbers.  In infinite
      // mode, the highest numbers are awesome
      if (infiniteMode)
      {
        // In endless mode longer times and more bolts count as better.
        if (highScore.TimeToComplete < playerScore.TimeToComplete)
        {
          highScore.TimeToComplete = playerScore.TimeToComplete;
          modified = true;
        }
        if (highScore.BoltsUsed < playerScore.BoltsUsed)
        {
          highScore.BoltsUsed = playerScore.BoltsUsed;
          modified = true;
        }
      }
      else // Normal Mode
      {
        if (isFresh || highScore.TimeToComplete > playerScore.TimeToComplete)
        {
          highScore.TimeToComplete = playerScore.TimeToComplete;
          modified = true;
        }
        if (isFresh || highScore.BoltsUsed > playerScore.BoltsUsed)
        {
          highScore.BoltsUsed = playerScore.BoltsUsed;
          modified = true;
        }
      }
      // Always interested in more acorns for all modes
      if (highScore.Acorns < playerScore.Acorns)
      {
        highScore.Acorns = playerScore.Acorns;
        modified = true;
      }
      return modified;
    }
    
    #endregion
  }
}
