/*
 * Plain-class counterpart that loads the named scene synchronously, replacing the open scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loader
{
    public void LoadLevel(string level)
    {
        SceneManager.LoadScene(level);
    }
}
