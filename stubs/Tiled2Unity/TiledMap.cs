// Stand-in for Tiled2Unity.TiledMap (the component on a map imported from Tiled): the map's pixel height and export scale, set by the host.
using UnityEngine;

namespace Tiled2Unity
{
    public class TiledMap : MonoBehaviour
    {
        public int MapHeightInPixels;
        public float ExportScale = 1.0f;

        /// <summary>The map's height in world units: pixels times the export scale and the object's world scale.</summary>
        public float GetMapHeightInPixelsScaled()
        {
            return MapHeightInPixels * transform.lossyScale.y * ExportScale;
        }
    }
}
