using System;
using App.Core;
using Localization;
using MelonLoader;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

namespace App.Ui
{
    public class CameraSwitcher : ModuleBase
    {
        internal class CameraState
        {
            public Camera Camera;

            public GameObject CloneRoot;

            public int CullingMask;
        }

        internal static CameraState activeState;

        public static bool AdjustMode = false;

        public static Vector3 CameraOffset = new Vector3(-2f, 0f, 0f);

        public static Quaternion CameraRotation = new Quaternion(0f, 0f, 0f, 0f);

        public override string ModuleName()
        {
            return Strings.fdm();
        }

        public override string ModuleId()
        {
            return Strings.fdn();
        }

        public override void Setup()
        {
            PatchRegistry.Predicates.Add(new PatchRegistry.GameObjectPredicate(CheckPlayer));
        }

        public override void Tick()
        {
            MelonCoroutines.Start(AdjustLoop());
        }

        /// <summary>
        /// A new world drops the clone camera; the local avatar's next spawn makes a fresh one.
        /// </summary>
        public override void OnSceneLoaded(int buildIndex, string sceneName)
        {
            ResetCamera();
        }

        private static bool CheckPlayer(GameObject gameObject)
        {
            try
            {
                VRC.Player player = gameObject?.transform?.root?.GetComponentInChildren<VRC.Player>();
                string userId;
                if ((object)player == null)
                {
                    userId = null;
                }
                else
                {
                    userId = PlayerUtils.GetUserId(player);
                }
                if (player == null || userId == null)
                {
                    return true;
                }
                if (userId == PlayerUtils.GetLocalUserId() && activeState == null)
                {
                    CreateState();
                }
            }
            catch (Exception ex)
            {
                if (SettingsManager.IsMigrated)
                {
                    MelonLogger.Error(ex.Message + Environment.NewLine + ex.StackTrace);
                }
            }
            return true;
        }

        private static void ResetCamera()
        {
            if (activeState != null)
            {
                if (activeState.CloneRoot != null)
                {
                    activeState.CloneRoot.active = false;
                    Object.Destroy(activeState.CloneRoot);
                }
                activeState.Camera.enabled = true;
                activeState = null;
            }
        }

        private static void CreateState()
        {
            Camera camera = CameraTweaks.GetMainCamera;
            if (camera == null)
            {
                return;
            }
            CameraState state = new CameraState();
            state.Camera = camera;
            state.CloneRoot = CreateCameraClone(camera);
            state.CullingMask = camera.cullingMask;
            activeState = state;
        }

        private static GameObject CreateCameraClone(Camera camera)
        {
            GameObject cloneRoot = new GameObject(Strings.fdo());
            cloneRoot.transform.SetParent(camera.transform.parent, false);
            Camera clone = Object.Instantiate(camera, cloneRoot.transform);
            clone.ResetProjectionMatrix();
            clone.ResetStereoProjectionMatrices();
            clone.ResetStereoViewMatrices();
            clone.ResetWorldToCameraMatrix();
            return cloneRoot;
        }

        private static IEnumerator AdjustLoop()
        {
            try
            {
                if (activeState != null && activeState.Camera != null && activeState.CloneRoot != null)
                {
                    if (AdjustMode && !NameplateManager.uiHidden && !PlayerUtils.IsUiOpen())
                    {
                        activeState.Camera.enabled = false;
                        activeState.CloneRoot.active = true;
                    }
                    else
                    {
                        activeState.Camera.enabled = true;
                        activeState.CloneRoot.active = false;
                    }
                    if (AdjustMode)
                    {
                        float scroll = Input.GetAxis(Strings.gpr());
                        if (scroll > 0f)
                        {
                            CameraOffset.z += 0.05f;
                        }
                        else if (scroll < 0f)
                        {
                            CameraOffset.z -= 0.05f;
                        }
                        else if (Input.GetKeyDown(KeyCode.UpArrow))
                        {
                            CameraOffset.y += 0.05f;
                        }
                        else if (Input.GetKeyDown(KeyCode.DownArrow))
                        {
                            CameraOffset.y -= 0.05f;
                        }
                        else if (Input.GetKeyDown(KeyCode.RightArrow))
                        {
                            CameraOffset.x += 0.05f;
                        }
                        else if (Input.GetKeyDown(KeyCode.LeftArrow))
                        {
                            CameraOffset.x -= 0.05f;
                        }
                        Camera cloneCamera = activeState.CloneRoot.GetComponentInChildren<Camera>();
                        if (CameraOffset.z >= -0.35f)
                        {
                            cloneCamera.cullingMask = activeState.CullingMask;
                        }
                        else
                        {
                            cloneCamera.cullingMask = -1;
                        }
                        Transform cloneTransform = activeState.CloneRoot.transform;
                        cloneTransform.localPosition = new Vector3(CameraOffset.x, CameraOffset.y, CameraOffset.z);
                        cloneTransform.localRotation = Quaternion.Euler(CameraRotation.x, CameraRotation.y, CameraRotation.z);
                    }
                }
            }
            catch (Exception ex)
            {
                if (SettingsManager.IsMigrated)
                {
                    MelonLogger.Error(ex.Message + Environment.NewLine + ex.StackTrace);
                }
            }
            yield break;
        }
    }
}
