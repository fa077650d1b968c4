/*
 * Creates a new object at the given position and rotation, with station and trigger components and
 * a small box collider. Its name is made distinct by including the current tick count.
 */
using UnityEngine;
using VRCSDK2;

namespace App.Core
{
    public class StationSpawner
    {
        public static void SpawnStation(Vector3 position, Quaternion rotation)
        {
            GameObject station = new GameObject(string.Format(Localization.Strings.evh(), System.DateTime.Now.Ticks));

            station.AddComponent<VRC_Station>();
            station.AddComponent<VRC_Trigger>();
            BoxCollider collider = station.AddComponent<BoxCollider>();
            collider.center = new Vector3(-0.2f, 0.4f, 0f);
            collider.extents = new Vector3(0.2f, 0.1f, 0.2f);
            collider.size = new Vector3(0.5f, 0.1f, 0.4f);
            station.transform.position = position;
            station.transform.rotation = rotation;
        }
    }
}
