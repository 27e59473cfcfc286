/*
 * Creates an empty vacay.dat file in persistent storage, overwriting any existing one.
 */
using UnityEngine;
using System.IO;

public class StartVacation : MonoBehaviour
{
    public void startVacation()
    {
        using (FileStream fs = File.Create(Application.persistentDataPath + "/vacay.dat")) { }
    }
}
