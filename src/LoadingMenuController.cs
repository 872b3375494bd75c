/*
 * Shows or hides a loading overlay with an optional input blocker, and while shown runs a
 * coroutine that keeps tweening a dot with DOTween; ShowLoading and OnDestroy stop that coroutine
 * by its string name.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class LoadingMenuController : MonoBehaviour
{

    public GameObject loading;
    public GameObject blocker;

    public Transform loadingDot;
    public Image loadingDotGraphic;

    /// <summary>
    /// Static, so the table is shared by every instance and filled only on the first Awake.
    /// </summary>
    static Color[] colorValue;


    void Awake()
    {
        if (colorValue == null)
        {
            colorValue = new Color[6];
            colorValue[0] = Helper.GetColorValue(TileInfo.Color.Red);
            colorValue[1] = Helper.GetColorValue(TileInfo.Color.Purple);
            colorValue[2] = Helper.GetColorValue(TileInfo.Color.Blue);
            colorValue[3] = Helper.GetColorValue(TileInfo.Color.Green);
            colorValue[4] = Helper.GetColorValue(TileInfo.Color.Yellow);
            colorValue[5] = Helper.GetColorValue(TileInfo.Color.Orange);
        }
    }

    void OnDestroy()
    {
        StopCoroutine("LoadingRoutine");
    }



    public void ShowLoading(bool isShow, bool isNeedBlocker)
    {
        if (isShow)
        {
            blocker.SetActive(isNeedBlocker);
            // Started by name so the StopCoroutine calls can stop it by the same name.
            StartCoroutine("LoadingRoutine");
        }
        else
        {
            blocker.SetActive(false);
            StopCoroutine("LoadingRoutine");
        }
        loading.SetActive(isShow);
    }


    IEnumerator LoadingRoutine()
    {

        while (true)
        {
            // Each pass tweens 50 units right from the current x over one second, so x goes 0, 50,
            // 100 and keeps growing.
            yield return loadingDot.DOMoveX(loadingDot.position.x + 50, 1).WaitForCompletion();
        }

    }

}
