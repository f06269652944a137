/*
 * Forwards button clicks from the play and main menu screens to the GameManager singleton, which
 * makes every state change.
 */
using UnityEngine;
using LansaDex.Utility;

/// <summary>
/// Handles UI element clicks when in InfinitePlay
/// </summary>
public class InfinteModeUIEventAdapter : MonoBehaviour
{
	public void PauseBtnClickHandler()
	{
		Debug.Log( "Pause!" );
		Singleton<GameManager>.Instance.PausePlay();
	}

	public void DebugQuitBtnHandler()
	{
		Debug.Log ("QUIT!");
		Singleton<GameManager>.Instance.DebugQuitPlay();
	}

	public void MainMenuBtnClickHandler()
	{
		// Going to the main menu always passes through an interstitial ad state.
		Singleton<GameManager>.Instance.State = GameState.PreMenuInterstitial;
	}

	public void RestartBtnClickHandler()
	{
		Singleton<GameManager>.Instance.HandleRestartBtnClick();
	}

	public void UnpauseBtnClickHandler()
	{
		Singleton<GameManager>.Instance.PausePlay();
	}

	public void QuitBtnClickHandler()
	{
		Singleton<GameManager>.Instance.QuitPlay();
	}
}

public class MainMenuUIEventAdapter : MonoBehaviour
{
	public void StartInfiniteBtnClickHandler()
	{
		// Entering InfinitePlay requests a load of the play scene through initState.
		Singleton<GameManager>.Instance.State = GameState.InfinitePlay;
	}

	public void ClearDataBtnClickHandler()
	{
		Singleton<GameManager>.Instance.ResetSaveData();
	}

	public void QuitBtnClickHandler()
	{
		Application.Quit();
	}

	public void MutedBtnClickHandler()
	{
		// Toggles the sound manager's mute flag, which OnLevelWasLoaded reads when the main menu
		// loads.
		Singleton<GameManager>.Instance.AudioManager.IsMuted =
			!Singleton<GameManager>.Instance.AudioManager.IsMuted;
	}
}
