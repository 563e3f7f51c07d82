/*
 * Overlays a brief flash on the attached camera's image. PlayScreenshotEffect enables the camera
 * and tweens lerpLevel from 1 to 0 over 0.4 seconds. While the flag is set, OnRenderImage passes
 * that level and the flicker color to the material on each rendered frame. When the tween ends,
 * the callback runs and the camera is switched off again.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Effects
{
    /// <summary>
    /// 截屏时闪屏效果
    /// </summary>
    public class ScreenshotEffect : MonoBehaviour
    {
        public Material effMaterial;
        private float lerpLevel;
        private bool isScreenshotting;
        private readonly Color flickerColor = Color.black;
        private Camera flickCamera;

        private void Awake()
        {
            flickCamera = GetComponent<Camera>();
        }

        private void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            Graphics.Blit(source, destination, effMaterial);
            if (isScreenshotting)
            {
                effMaterial.SetFloat("_LerpLevel", lerpLevel);
                effMaterial.SetColor("_FlickerColor", flickerColor);
            }
        }

        public void PlayScreenshotEffect(Action complete)
        {
            flickCamera.enabled = true;
            isScreenshotting = true;
            Sequence seq = DOTween.Sequence();
            lerpLevel = 1;
            seq.Append(DOTween.To(() => lerpLevel, f => lerpLevel = f, 0, 0.4f));
            // Runs after the 0.4-second tween finishes, so complete fires before the flag and
            // camera are reset.
            seq.AppendCallback(() =>
            {
                complete?.Invoke();
                isScreenshotting = false;
                flickCamera.enabled = false;
            });
        }
    }
}
