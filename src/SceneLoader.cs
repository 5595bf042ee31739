/*
 * Loads a scene asynchronously whenever the load-scene event fires. A loading canvas stays shown
 * until loading finishes and a further timeout has elapsed. It is then hidden, and the game is
 * optionally asked to load saved data.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    private static SceneLoader curSingleInstance;

    private float timeOutCounter = 1;
    private AsyncOperation asyncOperation;

    [SerializeField] private GameObject loadingCanvas;
    [SerializeField] private float timeOut;
    
    void Start()
    {
        timeOutCounter = 0;

        GameEvents.Cur.onTryToLoadScene += (loadSaveData, sceneIndex) =>
        {
            Debug.Log("end: " + Time.time);
            timeOutCounter = 0;
            StartCoroutine(LoadScene(loadSaveData, sceneIndex));
        };
    }

    private IEnumerator LoadScene(bool loadSaveData, SceneEnum scene)
    {
        asyncOperation = SceneManager.LoadSceneAsync((int)scene);
        loadingCanvas.gameObject.SetActive(true);

        while (true)
        {
            yield return null;

            // Once loading is done, each loop spans two frames but adds only one frame's
            // deltaTime, so the canvas stays up for about twice timeOut.
            if (asyncOperation.isDone)
            {
                timeOutCounter += Time.deltaTime;

                yield return null;

                if (timeOutCounter >= timeOut)
                    break;
            }
        }

        loadingCanvas.gameObject.SetActive(false);
        
        if(loadSaveData)
            GameEvents.Cur.OnTryToLoad();
    }
}
