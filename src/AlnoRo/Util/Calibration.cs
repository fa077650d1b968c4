/*
 * Plain data types that Json.NET writes to and reads from the calibration file; each Calibration
 * holds one position and rotation per tracker type.
 */
using System;
using System.Collections.Generic;

namespace AlnoRo.Util
{
    /// <summary> 캘리브레이션 </summary>
    public class Calibration
    {
        public CalibType Type;
        public string AviId;
        public string AviName;
        public DateTime Added;
        public Dictionary<TrackerType, CalibData> TracData;
    }

    public class CalibData
    {
        public Position Pos;
        public Rotation Rot;
    }

    [Serializable]
    public class Position
    {
        public float X;
        public float Y;
        public float Z;
    }

    [Serializable]
    public class Rotation : Position
    {
        public float W;
    }
}
