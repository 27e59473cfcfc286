using UnityEngine;
using UnityEngine.SceneManagement;

public class AndroidSettings : MonoBehaviour
{
    public GameObject closeAppCanvas;

    void Awake()
    {
        Screen.fullScreen = false;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Persists across scene loads so the back button keeps working after the Nursery to Pot
        // switch.
        DontDestroyOnLoad(this.gameObject);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            string scene = SceneManager.GetActiveScene().name;
            // Scene names must match the build's scene names exactly.
            if (scene == "Nursery")
                SceneManager.LoadScene("Pot");
            else if (scene == "NameSelection" || scene == "PlantSelection" || scene == "PotSelection")
                FindObjectOfType<Back>().backPressed();
            else
            {
                // In the pot scene, an open panel (any state other than NORMAL or OPEN_MENU)
                // consumes the press and returns early, so the exit prompt only toggles when
                // nothing is open.
                if (scene == "Pot")
                {
                    UIManager uiManagerScript = FindObjectOfType<UIManager>();
                    if (uiManagerScript != null && uiManagerScript.state != UIManager.State.NORMAL
                        && uiManagerScript.state != UIManager.State.OPEN_MENU)
                    {
                        uiManagerScript.goBack();
                        return;
                    }
                }
                closeAppCanvas.SetActive(!closeAppCanvas.activeSelf);
            }
        }
    }

    public void CloseApp()
    {
        Application.Quit();
    }
}
