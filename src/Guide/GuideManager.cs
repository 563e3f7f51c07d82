/*
 * Runs a scripted tutorial in which each entry of procedureString is either a dialog line or a
 * command. SetOperationState executes the entry at procedureIndex and moves the index on. While
 * operationState is 0, every mouse click advances to the next entry. Steps that open a panel or
 * start a coroutine set it to 1, and the matching button handler or coroutine sets it back to 0,
 * often advancing directly. The final quit step stores the completed guide in PlayerPrefs and
 * loads the game scene.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Audio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Assets.Scripts.Guide
{
   public class GuideManager : MonoBehaviour
   {
      /// <summary>
      /// Steps run in list order. An entry starting with '0' or '1' is a dialog line whose
      /// remaining characters are the text; any other entry is matched whole against the command
      /// names in SetOperationState.
      /// </summary>
      public List<string> procedureString;
      public Dialog dialogMe;
      public Dialog dialogDog;

      public GameObject house;

      public GameObject dog;
      public Slider clickHeartSlider;
      public Transform playerNamePanel;
      public Transform levelUpPanel;

      public GameObject boneCanShow;

      public Transform shopPanel;
      public Transform archievePanel;

      public Transform archieveNewDogAnimation;

      public Transform putHouseGroup;

      public Transform everyDayNews;

      private AudioManager audioManager;
      /// <summary>
      /// The value -1 keeps clicks from being counted until Click50 sets it to 0, and counting
      /// stops once it reaches 50.
      /// </summary>
      private int clickCount = -1;
      /// <summary>
      /// 0 lets Update advance the guide on each click; 1 blocks that while a panel, animation or
      /// click challenge is pending.
      /// </summary>
      private int operationState = 0;
      private int procedureIndex = 0;

      private static Dictionary<string, int> db = null;

      private void Start()
      {
         Input.backButtonLeavesApp = true;
         audioManager = UnityEngine.Object.FindObjectOfType<AudioManager>();
         audioManager.OnInit();
         audioManager.PlayMusic(ClipName.GameMusic);

         SetOperationState();
      }

      private void Update()
      {
         // The click sound plays on every press, including presses ignored while operationState is
         // 1.
         if (Input.GetMouseButtonDown(0))
         {
            audioManager.PlaySound(ClipName.ButtonClick);

            if (clickCount >= 0 && clickCount < 50)
            {
               clickCount++;
               var heart = clickHeartSlider.transform.Find("Heart").GetComponent<Image>();
               var s = DOTween.Sequence();
               s.Append(heart.DOFade(1, 0.1f));
               s.Append(heart.DOFade(0, 0.1f));
               // Dividing by 50f keeps the fill in the 0..1 range, so 25 clicks give 0.5.
               clickHeartSlider.value = clickCount / 50f;
               var sliderText = clickHeartSlider.transform.Find("SliderText").GetComponent<Text>();
               sliderText.text = string.Format("{0}/50", clickCount);
            }

            if (operationState == 0)
            {
               SetOperationState();
            }
         }
      }

      private void SetOperationState()
      {
         // Example: "1Woof" becomes str "1" and tempStr "Woof", so the dog dialog shows Woof. An
         // empty entry throws on str[0], and running past the last entry throws on the list index.
         var str = procedureString[procedureIndex];
         var tempStr = string.Empty;

         switch (str[0])
         {
            case '0':
            {
               tempStr = str.Substring(1);
               str = "0";
               break;
            }
            case '1':
            {
               tempStr = str.Substring(1);
               str = "1";
               break;
            }
         }

         // The index moves on before the step runs, so a step that calls SetOperationState again
         // (ShowShopPanel, or Click50 when it finishes) runs the following entry instead of
         // repeating itself.
         procedureIndex++;
         switch (str)
         {
            case "0":
            {
               dialogDog.gameObject.SetActive(false);
               dialogMe.gameObject.SetActive(true);
               dialogMe.ShowNextText(tempStr);
               break;
            }
            case "1":
            {
               dialogMe.gameObject.SetActive(false);
               dialogDog.gameObject.SetActive(true);
               dialogDog.ShowNextText(tempStr);
               audioManager.PlayRandomDogSound();
               break;
            }
            case "showHouse":
            {
               house.gameObject.SetActive(true);
               break;
            }
            case "click50":
            {
               StartCoroutine(Click50());
               break;
            }
            case "levelUp":
            {
               // Stays blocked until OnLevelUpPanelSureClick clears the block and advances.
               operationState = 1;
               dialogDog.gameObject.SetActive(false);
               levelUpPanel.gameObject.SetActive(true);
               break;
            }
            case "setPlayerName":
            {
               // OnSetPlayerNameClick resumes the guide once a non-empty name is entered.
               operationState = 1;
               dialogDog.gameObject.SetActive(false);
               playerNamePanel.gameObject.SetActive(true);
               break;
            }
            case "shopPanel":
            {
               ShowShopPanel();
               break;
            }
            case "showAchievePanel":
            {
               ShowAchievePanel();
               break;
            }
            case "showNewsPanel":
            {
               ShowNewsPanel();
               break;
            }
            case "quit":
            {
               // Blocking clicks keeps further entries from running while the scene loads; Loading
               // reads IsCompleteGuide to skip the guide on later launches.
               operationState = 1;
               PlayerPrefs.SetInt("IsCompleteGuide", 1);
               SceneManager.LoadScene("game");
               break;
            }
         }
      }

      /// <summary>
      /// Blocks clicks and resets the counter to 0 so Update starts counting, then waits for 50
      /// presses. After that it sets the level text to 2, shows a 0/500 slider, swaps the house for
      /// the dog and advances.
      /// </summary>
      public IEnumerator Click50()
      {
         operationState = 1;
         clickCount = 0;
         clickHeartSlider.gameObject.SetActive(true);
         yield return new WaitUntil(() => clickCount >= 50);

         var lvText = clickHeartSlider.transform.Find("Image/Text").GetComponent<Text>();
         lvText.text = "2";
         clickHeartSlider.value = 0;
         var sliderText = clickHeartSlider.transform.Find("SliderText").GetComponent<Text>();
         sliderText.text = "0/500";

         house.SetActive(false);
         dog.SetActive(true);
         // The block is cleared before advancing so that the next entry can set it to 1 again if
         // it needs to.
         operationState = 0;
         SetOperationState();
      }

      /// <summary>
      /// Runs the next entry at once, so the shop opens and the following step executes in the same
      /// call without an extra click.
      /// </summary>
      public void ShowShopPanel()
      {
         boneCanShow.SetActive(true);
         shopPanel.gameObject.SetActive(true);
         house.SetActive(false);
         SetOperationState();
      }

      /// <summary>
      /// Called by PutHouseGroup after the player confirms a spot. Shows the slider and the bone
      /// and can counters at 500 and 100, then advances. Because operationState is set to 0 after
      /// advancing, it overrides a 1 set by the next step.
      /// </summary>
      public void OnPutHouseComplete()
      {
         clickHeartSlider.gameObject.SetActive(true);
         boneCanShow.SetActive(true);
         boneCanShow.transform.Find("Bone/Text").GetComponent<Text>().text = "500";
         boneCanShow.transform.Find("Can/Text").GetComponent<Text>().text = "100";
         SetOperationState();
         operationState = 0;
      }

      public void OnSetPlayerNameClick()
      {
         var inputField = playerNamePanel.Find("Bg/Content/NameInputField").GetComponent<InputField>();
         // With an empty name the panel stays open and the guide stays blocked.
         if (inputField.text == string.Empty)
            return;
         PlayerPrefs.SetString("PlayerName", inputField.text);
         playerNamePanel.gameObject.SetActive(false);
         operationState = 0;
         SetOperationState();
      }

      public void OnLevelUpPanelSureClick()
      {
         levelUpPanel.gameObject.SetActive(false);
         operationState = 0;
         house.SetActive(true);
         dog.gameObject.SetActive(false);
         SetOperationState();
      }

      /// <summary>
      /// Does not advance. Clicks stay blocked until a later handler such as OnPutHouseComplete
      /// clears operationState.
      /// </summary>
      public void ShowAchievePanel()
      {
         dialogDog.gameObject.SetActive(false);
         archievePanel.gameObject.SetActive(true);
         operationState = 1;
      }

      public void ShowNewsPanel()
      {
         operationState = 1;
         dialogDog.gameObject.SetActive(false);
         everyDayNews.gameObject.SetActive(true);
         StartCoroutine(PlayEveryDayNews());
      }

      /// <summary>
      /// Plays the snow animation for 0.8 s with PlayNews hidden, then shows the news and lets
      /// GuideNews run. Clicks stay blocked until its IsComplete is set; the guide then waits for
      /// the next click instead of advancing by itself.
      /// </summary>
      private IEnumerator PlayEveryDayNews()
      {
         var snowAni = everyDayNews.Find("Snow").GetComponent<Animator>();
         audioManager.PlaySound(ClipName.NewsSnow);
         snowAni.gameObject.SetActive(true);

         var playnews = everyDayNews.Find("PlayNews").gameObject;
         playnews.SetActive(false);

         snowAni.Play(0);
         yield return new WaitForSeconds(0.8f);
         snowAni.gameObject.SetActive(false);

         playnews.SetActive(true);

         var guideNews = everyDayNews.GetComponent<GuideNews>();
         guideNews.OnPlayNews();

         yield return new WaitUntil(() => guideNews.IsComplete);

         operationState = 0;
      }

      /// <summary>
      /// Hides the shop, the achievement panel, the slider and the counters so that only the
      /// new-dog animation is visible.
      /// </summary>
      public void OnAchieveNewDogShowClick()
      {
         shopPanel.gameObject.SetActive(false);
         archievePanel.gameObject.SetActive(false);
         clickHeartSlider.gameObject.SetActive(false);
         boneCanShow.SetActive(false);
         archieveNewDogAnimation.gameObject.SetActive(true);
         StartCoroutine(WaitArchieveAnimation());
      }

      /// <summary>
      /// Keeps the head image hidden for 2.5 s while the animation plays, then scales it from 0 to
      /// 1 over 0.5 s. After another second the dog panel pops in.
      /// </summary>
      private IEnumerator WaitArchieveAnimation()
      {
         var achieveAni = archieveNewDogAnimation.Find("AchieveAnimation").GetComponent<Animator>();
         achieveAni.Play(0);
         audioManager.PlaySound(ClipName.NewDogBox);
         var headImg = achieveAni.transform.Find("Image");
         headImg.gameObject.SetActive(false);
         yield return new WaitForSeconds(2.5f);

         headImg.gameObject.SetActive(true);
         headImg.localScale = Vector3.zero;
         headImg.DOScale(1f, 0.5f);

         yield return new WaitForSeconds(1);

         var dogShow = archieveNewDogAnimation.Find("AchieveDogPanel");
         dogShow.gameObject.SetActive(true);
         // From() makes the tween start at scale 0 and grow to the panel's current scale.
         dogShow.DOScale(0f, 0.3f).From();

         // The house panel opens only after the player taps the dog panel.
         dogShow.GetComponent<Button>().onClick.AddListener(() =>
         {
            var housePanel = archieveNewDogAnimation.Find("AchieveHousePanel");
            housePanel.gameObject.SetActive(true);
            housePanel.DOScale(0f, 0.3f).From();
         });
      }

      /// <summary>
      /// Blocks clicks and opens the placement view; PutHouseGroup calls OnPutHouseComplete once a
      /// position is confirmed.
      /// </summary>
      public void OnCanPutHouseClick()
      {
         operationState = 1;
         archieveNewDogAnimation.gameObject.SetActive(false);
         putHouseGroup.gameObject.SetActive(true);
      }
   }
}
