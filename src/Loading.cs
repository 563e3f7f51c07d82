/*
 * Chooses the next scene from the saved guide flag and loads it asynchronously. Activation is held
 * for 3.5 s so the loading screen shows at least that long.
 */
using System.Collections;
using Assets.Scripts.Memory;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
   private IEnumerator Start()
   {
      // GetInt returns 0 when the key is missing, so a first launch goes to the guide scene and
      // loads the initial save data.
      var isCompleteGuide = PlayerPrefs.GetInt("IsCompleteGuide") == 1;
      var sceneName = "game";

      if (!isCompleteGuide)
      {
         var memoryManager = FindObjectOfType<MemoryManager>();
         memoryManager.LoadInitData();
         sceneName = "guide";
      }

      var async = SceneManager.LoadSceneAsync(sceneName);
      async.allowSceneActivation = false;

      yield return new WaitForSeconds(3.5f);
      async.allowSceneActivation = true;
   }
}
