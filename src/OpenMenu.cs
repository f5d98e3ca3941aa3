/*
 * Button handlers that load the scene at build index 0 or 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OpenMenu : MonoBehaviour
{
   public void OpenMainMenu()
   {
      SceneManager.LoadScene(0); 
   }
   
   public void OpenLevel()
   {
      SceneManager.LoadScene(1);
   }
}
