/*
 * Finds the object named Soil once at start. Then, every frame and in the editor too, it sets this
 * object's height to the soil's y while keeping its x and z. With no Soil object, the position is
 * left alone.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StickToGround : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        GameObject soil = GameObject.Find("Soil");
        if (soil != null)
        {
            ground = soil.transform;
        }
    }

    Transform ground;
    Vector3 pos;
    // Update is called once per frame
    void Update()
    {
        if (ground != null)
        {
            pos = transform.position;
            transform.position = new Vector3(pos.x,
                                                ground.position.y,
                                                pos.z);
        }
    }
}
