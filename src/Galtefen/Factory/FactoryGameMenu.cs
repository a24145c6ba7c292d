/*
 * Pauses the game by setting Time.timeScale to zero while a menu canvas is shown, and restores
 * full speed when the menu is hidden. Button handlers resume through GameUIManager, load the main
 * menu scene by index, or quit the application.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Galtefen.Factory {
	public class FactoryGameMenu : MonoBehaviour {

		[SerializeField] private GameObject menuParentCanvas;

		public bool MenuActive { get { return menuActive; } }
		private bool menuActive = false;

		#region Unity Methods

		private void Start() {

		}

		private void Update() {

		}

		#endregion


		#region Public Methods

		public void ActivateMenu() {

			// The menuActive guard makes repeated calls do nothing and keeps the pause state
			// matched to the canvas.
			if (!menuActive) {
				// pause the game

				Time.timeScale = 0.0f;
				menuActive = true;
				menuParentCanvas.SetActive(true);
			}

		}

		public void DeactivateMenu() {

			
			if (menuActive) {

				menuParentCanvas.SetActive(false);
				menuActive = false;

				// Unpause game
				Time.timeScale = 1.0f;
			}

		}

		public void OnResumeClicked() {

			GameUIManager.Instance.DeactivateGameMenu();

		}

		public void OnQuitToMainMenuClicked() {

			SceneManager.LoadScene(FactoryConstants.MAIN_MENU_SCENE_INDEX);

		}

		public void OnQuitToDesktopClicked() {

			Application.Quit();

		}
		#endregion

	}


}
