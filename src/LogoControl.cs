/*
 * Shows the logo for 1.5 seconds, then turns on the shared loading panel and loads the
 * "test_chapters" scene asynchronously through a coroutine.
 */
using UnityEngine;
using System.Collections;

public class LogoControl : MonoBehaviour {

	// Use this for initialization
    private void Start()
    {
        Invoke("skip", 1.5f);
    }

    private void skip()
    {
        Global.panelLoading.SetActive(true);
        StartCoroutine(LoadingCoroutine());
    }

    private IEnumerator LoadingCoroutine()
    {
        yield return Application.LoadLevelAsync("test_chapters");
    }
}
