/*
 * Plays the assigned clip through the scene's AudioManager each time the Button on this GameObject
 * is clicked; Start finds the manager and then registers the click listener.
 */
using Assets.Scripts.Audio;
using UnityEngine;
using UnityEngine.UI;

//按钮点击音效控制
namespace Assets.Scripts.Audio
{
    [RequireComponent(typeof(Button))]
    public class ButtonClickAudio : MonoBehaviour
    {
        /// <summary>
        /// 音效
        /// </summary>
        public AudioClip clip;

        AudioManager audioManager;

        void Start()
        {
            audioManager = FindObjectOfType<AudioManager>();

            //按钮被点击，播放音效
            Button btn = GetComponent<Button>();
            btn.onClick.AddListener(() =>
            {
                audioManager.PlaySound(clip);
            });
        }
    }
}
