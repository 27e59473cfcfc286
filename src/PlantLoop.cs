/*
 * Plays a plant's Animator at 2.5x speed and cycles its skinned meshes through color options.
 * pauseStarter runs a coroutine that disables the animator for half a second, re-enables it and
 * moves to the next option. deSelectAndPause stops that coroutine and leaves the animator
 * disabled.
 */
using UnityEngine;
using System.Collections;

public class PlantLoop : MonoBehaviour
{

    public ColorOption[] _colorOptions;
    public int colorOpt = 0;
    public Animator anima;
    IEnumerator coroutine;

    // Use this for initialization
    void Start()
    {
        anima = GetComponent<Animator>();
        anima.speed = 2.5f;
    }

    void setColor()
    {
        foreach (SkinnedMeshRenderer r in GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            r.materials = _colorOptions[colorOpt]._materials;
        }
    }

    public void pauseStarter()
    {
        coroutine = pauseOnFullGrowth();
        StartCoroutine(coroutine);
    }

    public void deSelectAndPause()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        anima.StopPlayback();
        anima.enabled = false;
    }

    public IEnumerator pauseOnFullGrowth()
    {
        anima.enabled = false;
        yield return new WaitForSeconds(.5f);
        anima.enabled = true;
        // Wraps after the last option, so three options cycle 0, 1, 2, 0.
        if (colorOpt == _colorOptions.Length - 1)
        {
            colorOpt = 0;
        }
        else
        {
            colorOpt += 1;
        }
        setColor();
    }
}
