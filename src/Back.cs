/*
 * Handles a back button by destroying the listed objects and then loading either build index 6,
 * after undoing earlier choices, or the previous scene in build order.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Back : MonoBehaviour
{
    public GameObject[] objectsThatWantDeletion;
    DataPasser dataPasser;

    // Use this for initialization
    void Start()
    {
        dataPasser = FindObjectOfType<DataPasser>();
    }

    public void backPressed()
    {
        foreach (GameObject go in objectsThatWantDeletion)
        {
            Destroy(go);
        }
        if (dataPasser.process == DataPasser.Process.ENVIROMENT || dataPasser.process == DataPasser.Process.REPOT)
        {
            if (SceneManager.GetActiveScene().name == "PotSelection" || SceneManager.GetActiveScene().name == "PlantSelection")
            {
                dataPasser.goBackFromPotSelect();
            }
            else if (SceneManager.GetActiveScene().name == "NameSelection")
            {
                dataPasser.goBackFromPotSelect();
                dataPasser.goBackFromNameSelect();
            }
            SceneManager.LoadScene(6);
        }
        else
        {
            // Depends on scenes being ordered correctly in the build settings.
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex - 1);
        }
    }
}
