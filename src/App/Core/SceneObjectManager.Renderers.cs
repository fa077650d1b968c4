/*
 * The renderer half of SceneObjectManager: gathers, per RendererGroup, the renderers under each
 * tracked object. Large renderers (any bounds extent over 4) and particle renderers are left out
 * and their ids remembered, so later passes skip them at once; a renderer already in the group is
 * not added twice.
 */
using System;
using UnityEngine;

namespace App.Core
{
    internal partial class SceneObjectManager
    {
        /// <summary>
        /// Adds every renderer under the state's object to the group, keyed by the renderer's
        /// instance id. An object that is gone adds nothing.
        /// </summary>
        private static void AppendRendererList(RendererGroup group, ObjectState state)
        {
            if (state.GameObject == null || !_FPS_OPTIMIZER_RENDERER_LIST.ContainsKey(group))
            {
                return;
            }
            foreach (Renderer renderer in state.GameObject.GetComponentsInChildren<Renderer>(true))
            {
                int id = renderer.GetInstanceID();
                if (_FPS_OPTIMIZER_IGNORE_INSTANCE_ID.Contains(id) || _FPS_OPTIMIZER_RENDERER_LIST[group].ContainsKey(id))
                {
                    continue;
                }
                if (!IsSmallNonParticleRenderer(renderer))
                {
                    _FPS_OPTIMIZER_IGNORE_INSTANCE_ID.Add(id);
                    continue;
                }
                _FPS_OPTIMIZER_RENDERER_LIST[group].Add(id, new Tuple<ObjectState, Renderer>(state, renderer));
            }
        }
    }
}
