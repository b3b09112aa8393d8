/*
 * Loads the scene named by SceneToLoad when this object's collider is clicked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SimpleMainMenuButton : MonoBehaviour
{
    public string SceneToLoad = "MainGame_Level_01";

    void OnMouseDown()
    {
        SceneManager.LoadScene(SceneToLoad);
    }
}
