/*
 * Plays the assigned clip through the scene's AudioManager whenever the event system reports a
 * pointer click on this object's 2D collider, using the manager found in Start.
 */
using Assets.Scripts.Audio;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Audio
{
    /// <summary>
    /// 碰撞器点击音效
    /// </summary>
    [RequireComponent(typeof(Collider2D))]
    public class ColliderClickAudio : MonoBehaviour, IPointerClickHandler
    {
        public AudioClip clip;
        AudioManager audioManager;

        void Start()
        {
            audioManager = FindObjectOfType<AudioManager>();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            audioManager.PlaySound(clip);
        }
    }
}
