/*
 * Menu button handlers that start the game through GameManager or quit the application.
 */
using UnityEngine;

public class StartMenuController : MonoBehaviour
{
	public void StartGame()
	{
		Singleton<GameManager>.instance.StartGame();
	}

	public void Quit()
	{
		Application.Quit();
	}
}
