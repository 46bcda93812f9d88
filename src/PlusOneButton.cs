using UnityEngine;
using UnityEngine.UI;

public class PlusOneButton : MonoBehaviour
{
    public Button PlusOne;

    /// <summary>
    /// Sent by the level's cinematic: shows the +1 button, which opens the game's page.
    /// </summary>
    void CreatePlusButtons()
    {
        PlusOne.gameObject.SetActive(true);
        PlusOne.onClick.RemoveAllListeners();
        PlusOne.onClick.AddListener(() => UtilityManager.Instance.OpenUrl(UtilityManager.Instance.gameUrl));
    }
}
