/*
 * Counts the parts of a player's worn avatar that the avatar limits compare with their maximums:
 * the particles its systems may hold, the polygons of meshes drawn as particles, the particle
 * systems, polygons, skeleton bones, distinct materials, meshes and lights. Every count is taken
 * from the avatar object below the player (PlayerUtils.GetNameTagTransform), inactive parts
 * included, so it can run in a collection task; a player without an avatar counts zero everywhere.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VRC;

namespace App.Core
{
    public static class AvatarStats
    {
        /// <summary>
        /// Every component of type T on the avatar and below it.
        /// </summary>
        private static T[] Parts<T>(Player player)
        {
            Transform avatar = player.GetNameTagTransform();
            return avatar == null ? new T[0] : avatar.GetComponentsInChildren<T>(true);
        }

        private static int Polygons(Mesh mesh)
        {
            return mesh == null ? 0 : mesh.triangles.Length / 3;
        }

        /// <summary>
        /// The particles all the avatar's systems may hold at once.
        /// </summary>
        public static int GetParticleCount(Player player)
        {
            return Parts<ParticleSystem>(player).Sum(x => x.maxParticles);
        }

        /// <summary>
        /// For each system that draws its particles as meshes, its particle maximum times the
        /// mesh's polygons, summed.
        /// </summary>
        public static int GetMeshParticleCount(Player player)
        {
            return Parts<ParticleSystemRenderer>(player).Where(x => x.renderMode == ParticleSystemRenderMode.Mesh && x.mesh != null)
                .Sum(x => (x.GetComponent<ParticleSystem>()?.maxParticles ?? 0) * Polygons(x.mesh));
        }

        public static int GetParticleSystemCount(Player player)
        {
            return Parts<ParticleSystem>(player).Length;
        }

        /// <summary>
        /// Polygons of every skinned and plain mesh.
        /// </summary>
        public static int GetPolygonCount(Player player)
        {
            return Parts<SkinnedMeshRenderer>(player).Sum(x => Polygons(x.sharedMesh)) + Parts<MeshFilter>(player).Sum(x => Polygons(x.sharedMesh));
        }

        /// <summary>
        /// Transforms of the skeleton: the hips bone of the avatar's Animator and everything below
        /// it. An avatar without a humanoid skeleton has none.
        /// </summary>
        public static int GetBoneCount(Player player)
        {
            Transform hips = player.GetNameTagTransform()?.GetComponent<Animator>()?.GetBoneTransform(HumanBodyBones.Hips);
            return hips == null ? 0 : hips.GetComponentsInChildren<Transform>(true).Length;
        }

        /// <summary>
        /// Materials used by the avatar's renderers, each counted once however many renderers share
        /// it.
        /// </summary>
        public static int GetMaterialCount(Player player)
        {
            var ids = new HashSet<int>();
            foreach (Renderer renderer in Parts<Renderer>(player))
            {
                foreach (Material material in renderer.sharedMaterials)
                {
                    if (material != null)
                    {
                        ids.Add(material.GetInstanceID());
                    }
                }
            }
            return ids.Count;
        }

        /// <summary>
        /// Skinned and plain meshes that hold a mesh.
        /// </summary>
        public static int GetMeshCount(Player player)
        {
            return Parts<SkinnedMeshRenderer>(player).Count(x => x.sharedMesh != null) + Parts<MeshFilter>(player).Count(x => x.sharedMesh != null);
        }

        public static int GetLightCount(Player player)
        {
            return Parts<Light>(player).Length;
        }
    }
}
