/*
 * Drives a loading bar counted in frames. A coroutine raises fillamount from 0 to 1 in unit steps,
 * one per frame, and Update copies it to the fill image. The "board" scene is loaded at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class preloader : MonoBehaviour
{
    [SerializeField]
    Image fill;
    [SerializeField]
    float unit;


    public float fillamount;





    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(BulidUnit());
    }


    public IEnumerator BulidUnit()
    {
        // With unit 4, fillamount goes 0, 0.25, 0.5, 0.75, 1 over five frames before the scene
        // loads.
        for (int i = 0; i <= unit; i++)
        {
            fillamount = (i / unit);
            yield return null;
        }

        SceneManager.LoadScene("board");

    }

    // Update is called once per frame
    void Update()
    {

        Updatebar();
    }

    void Updatebar()
    {
        fill.fillAmount = fillamount;
    }


}
