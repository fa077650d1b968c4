using VRC;

namespace App.Core
{
    public static class AvatarStats
    {
        public static int GetParticleCount(Player player) { return 0; }
        public static int GetMeshParticleCount(Player player) { return 0; }
        public static int GetParticleSystemCount(Player player) { return 0; }
        public static int GetPolygonCount(Player player) { return 0; }
        public static int GetBoneCount(Player player) { return 0; }
        public static int GetMaterialCount(Player player) { return 0; }
        public static int GetMeshCount(Player player) { return 0; }
        public static int GetLightCount(Player player) { return 0; }
    }
}
