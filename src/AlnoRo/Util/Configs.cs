/*
 * Serializable records that ConfigManager2 writes to and reads from JSON: a Configs root holding
 * the profile list and active id, one Config per profile with a string-keyed dictionary for each
 * value type, and small records that hold colours, camera settings and two-component vectors as
 * plain fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AlnoRo.Util
{
    [Serializable]
    public class Configs
    {
        public DateTime created;
        /// <summary>
        /// Holds a profile id, not a list index, and is matched against the id field of the entries
        /// in configurations.
        /// </summary>
        public int activeConfig;
        public List<Config> configurations;

        /// <summary>
        /// Each constructor gives every collection an empty instance, so a new object, or a loaded
        /// one whose JSON omits these fields, has non-null collections.
        /// </summary>
        public Configs()
        {
            created = DateTime.Now;
            configurations = new List<Config>();
        }
    }
    [Serializable]
    public class Config
    {

        public DateTime created;
        public int id;
        public string name;
        public Dictionary<string, bool> booleans;
        public Dictionary<string, int> integers;
        public Dictionary<string, string> strings;
        public Dictionary<string, float> floats;
        public Dictionary<string, ColorSetting> colors;
        public Dictionary<string, Position> positions;
        public Dictionary<string, Rotation> rotations;
        public Dictionary<string, CameraSetting> cameras;

        public Config()
        {
            created = DateTime.Now;
            booleans = new Dictionary<string, bool>();
            integers = new Dictionary<string, int>();
            strings = new Dictionary<string, string>();
            floats = new Dictionary<string, float>();
            colors = new Dictionary<string, ColorSetting>();
            positions = new Dictionary<string, Position>();
            rotations = new Dictionary<string, Rotation>();
            cameras = new Dictionary<string, CameraSetting>();
        }
    }
    [Serializable]
    public class ColorSetting { public float R, G, B, A; }
    [Serializable]
    public class CameraSetting
    {
        public float FarClip, NearClip, FieldOfView, Aspect, Depth, FocalLength, StereoConvergence, StereoSeparation;
        public Plane SensorSize, LensShift;
        public bool UseFixedAspect, PhysicalProperties, AllowHDR, AllowMSAA, AllowDynamicResolution, OcclusionCulling, CullingSpherical;
        public Camera.GateFitMode GateFit;
        /// <summary>
        /// This is the only nullable number here, so an unset multiplier is stored as JSON null.
        /// </summary>
        public float? LodDistMultiplier;
    }
    [Serializable]
    public class Plane { public float X, Y; }
}
