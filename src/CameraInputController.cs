/*
 * Pans and zooms the orthographic Cinemachine view over the game map by moving the transform the
 * virtual camera follows and by changing the lens size. On Android and iOS, one finger drags and
 * two fingers pinch. Elsewhere, the left mouse button drags and the scroll wheel zooms. Input is
 * ignored unless GamemapBackground reports a background tap, except scroll zoom. Zoom is clamped
 * to sizes 7.5 to 35.
 */
using Assets.Scripts.GameMap;
using Cinemachine;
using UnityEngine;

namespace Assets.Scripts
{
    public class CameraInputController : MonoBehaviour
    {
        CinemachineVirtualCamera cinemachineVirtualCamera;
        CinemachineConfiner cinemachineConfiner;
        GamemapBackground gamemapBackground;

        bool isZoom;
        float doubleTouchCurrDis;
        float doubleTouchLastDis;

        Vector2 lastMousePos;
        private void Awake()
        {
            cinemachineVirtualCamera = FindObjectOfType<CinemachineVirtualCamera>();
            cinemachineConfiner = FindObjectOfType<CinemachineConfiner>();
            gamemapBackground = FindObjectOfType<GamemapBackground>();
            // Makes this transform the follow target, so moving it pans the view.
            cinemachineVirtualCamera.Follow = transform;
        }

        void Update()
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (Input.touchCount == 1)
                {
                    // Leaving pinch mode makes the next two-finger gesture reset its starting
                    // distance.
                    isZoom = false;
                    //只允许在滚动视图是操作
                    if (!gamemapBackground.IsBackgroundTap)
                    {
                        return;
                    }

                    AdjustCameraPos();
                    Touch touch = Input.GetTouch(0);
                    // Pan speed grows with zoom. At size 7.5 the factor is (0 / 27.5 + 0.2) * 2 =
                    // 0.4; at 35 it is (27.5 / 27.5 + 0.2) * 2 = 2.4.
                    float deltaSize = cinemachineVirtualCamera.m_Lens.OrthographicSize - 7.5f;
                    //容量缩放的比例
                    float scaleSize = ((deltaSize / 27.5f) + 0.2f) * 2;
                    // Moves opposite to the finger's delta, so the map appears to follow the
                    // finger.
                    transform.Translate(touch.deltaPosition * Time.deltaTime * -scaleSize);
                }
                else if (Input.touchCount == 2)
                {
                    //只允许在滚动视图是操作
                    if (!gamemapBackground.IsBackgroundTap)
                    {
                        return;
                    }

                    //双指缩放
                    Touch touch0 = Input.GetTouch(0);
                    Touch touch1 = Input.GetTouch(1);
                    if (touch0.phase == TouchPhase.Moved || touch1.phase == TouchPhase.Moved)
                    {
                        //计算此时两个指头的距离
                        doubleTouchCurrDis = Vector2.Distance(touch0.position, touch1.position);
                        //如果此时不处于缩放中
                        //先给上一次的帧间距离赋值
                        if (!isZoom)
                        {
                            // On the first moved frame of a pinch, the last distance is set to the
                            // current one. The first step is then zero instead of a jump from an
                            // old distance.
                            doubleTouchLastDis = doubleTouchCurrDis;
                            isZoom = true;
                        }
                        float scaleSize = (doubleTouchCurrDis - doubleTouchLastDis);
                        // Spreading the fingers lowers the size, which zooms in. For example, a
                        // 50-pixel spread in a 0.02 s frame subtracts 50 * 0.02 * 3 = 3.
                        float tempOrthographicSize = cinemachineVirtualCamera.m_Lens.OrthographicSize - scaleSize * Time.deltaTime * 3;
                        tempOrthographicSize = Mathf.Clamp(tempOrthographicSize, 7.5f, 35);
                        cinemachineVirtualCamera.m_Lens.OrthographicSize = tempOrthographicSize;
                        doubleTouchLastDis = doubleTouchCurrDis;
                    }
                }
                else
                {
                    isZoom = false;
                }
            }
            else
            {
                if (Input.GetMouseButton(0))
                {
                    if (!gamemapBackground.IsBackgroundTap)
                    {
                        return;
                    }
                    AdjustCameraPos();
                    // Vector2.zero stands for no previous position, so the first held frame gives
                    // zero movement. It is reset whenever the button is up.
                    if (lastMousePos == Vector2.zero)
                    {
                        lastMousePos = Input.mousePosition;
                    }
                    Vector2 deltaPos = (Vector2)Input.mousePosition - lastMousePos;
                    transform.Translate(-deltaPos * 1.5f * Time.deltaTime);
                    lastMousePos = Input.mousePosition;
                }
                else
                {
                    lastMousePos = Vector2.zero;
                    // Scroll zoom is not scaled by frame time: an axis value of 0.1 changes the
                    // size by 0.15.
                    float scrollNum = Input.GetAxis("Mouse ScrollWheel") * 1.5f;
                    float tempOrthographicSize = cinemachineVirtualCamera.m_Lens.OrthographicSize - scrollNum;
                    tempOrthographicSize = Mathf.Clamp(tempOrthographicSize, 7.5f, 35);
                    cinemachineVirtualCamera.m_Lens.OrthographicSize = tempOrthographicSize;
                }
            }


        }

        /// <summary>
        /// 调整摄像机位置，将摄像机限制在边界内
        /// </summary>
        void AdjustCameraPos()
        {
            // The target is moved only when the confiner displaced the camera. It is then snapped
            // to the main camera's x and y, and the Vector2 conversion sets z to 0.
            bool isCameraOver = cinemachineConfiner.CameraWasDisplaced(cinemachineVirtualCamera);
            if (!isCameraOver)
            {
                return;
            }
            Vector2 cameraPosition = Camera.main.transform.position;
            transform.position = cameraPosition;
        }
    }
}
