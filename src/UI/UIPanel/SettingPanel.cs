/*
 * Binds the music and sound sliders to the audio manager's two volume properties. OnInit caches
 * the manager and registers listeners that write each slider value straight into the matching
 * volume. ShowBox copies the current volumes back into the sliders, so each opening starts from
 * the stored levels.
 */
using UnityEngine;
using Assets.Scripts.Audio;
using UnityEngine.UI;
using Assets.Scripts.UI;

namespace Assets.Scripts.UI.UIPanel
{
    /// <summary>
    /// 设置面板
    /// </summary>
    public class SettingPanel : UiPanelBase
    {
        /// <summary>
        /// 音乐滑动条
        /// </summary>
        public Slider musicSlider;
        /// <summary>
        /// 音效滑动条
        /// </summary>
        public Slider soundSlider;
        /// <summary>
        /// 音效控制器
        /// </summary>
        private AudioManager audioManager;
        /// <summary>
        /// 初始化音效管理器信息
        /// </summary>
        public override void OnInit()
        {
            audioManager = FindObjectOfType<AudioManager>();
            musicSlider.onValueChanged.AddListener(
                f =>
                {
                    audioManager.MusicVolume = f;
                }
            );
            soundSlider.onValueChanged.AddListener(
                f =>
                {
                    audioManager.SoundVolume = f;
                }
            );
        }
        /// <summary>
        /// 展现面板
        /// </summary>
        public override void ShowBox()
        {
            base.ShowBox();
            // Setting a slider's value raises onValueChanged when the value differs, which writes
            // the same volume back through the listener registered in OnInit.
            musicSlider.value = audioManager.MusicVolume;
            soundSlider.value = audioManager.SoundVolume;
        }

    }
}
