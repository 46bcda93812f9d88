/*
 * When the current scene is "Loading", loads GameManager.NextScene in the background and logs its
 * progress each frame. Meanwhile Update redraws an animated row of dots.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Text;

public class LoadingManager : MonoBehaviour
{
    public Text LoadingText;
    private StringBuilder sb;

    void Start()
    {
        GameManager.Log("level loaded " + Application.loadedLevelName);
        if (Application.loadedLevelName == "Loading")
        {
            GameManager.Log("Loading Scene");
            StartCoroutine("LoadingLevel", GameManager.NextScene);
        }
    }

    void Update()
    {
        LoadingText.text = GetConnectingDots();
    }

    IEnumerator LoadingLevel(string levelName)
    {
        AsyncOperation async = Application.LoadLevelAsync(levelName);

        while (!async.isDone)
        {
            GameManager.Log("progress " + async.progress);
            yield return null;
        }
        yield return async;
        GameManager.Log("Loading complete");

    }

    private string GetConnectingDots()
    {
        string result = string.Empty;

        // Time × 3 modulo 4 rises from 0 to 4 three steps per second, so the floor gives 0 to 3
        // dots. Example: at 1.0 s, 3 % 4 = 3 gives three " ." pieces, and at 1.5 s, 4.5 % 4 = 0.5
        // gives none.
        for (int i = 0; i < Mathf.FloorToInt(Time.timeSinceLevelLoad*3f%4f); i++)
        {
            result += " .";
        }
        return result;
    }
}
